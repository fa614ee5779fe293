/*
 * Plays named sound clips scaled by a volume for each sound category. The static audioVolume map
 * is built once, either from saved options or with every SoundType at 1, and is shared by all
 * instances. Play finds an entry by name, ignoring case, and picks a random variant. It plays that
 * variant on a temporary object that is destroyed when the clip ends, or on the entry's own
 * AudioSource, where a sound still playing may be left alone. Instances marked as music also
 * refresh their volumes each physics step.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

[System.Serializable]
public class SoundClip {
    public string name;
    public List<AudioClip> clip;
    public float pitch;
    public float volume;

    /// <summary>
    /// With no source set, Play builds a temporary object on each call; with one set, Play reuses
    /// that source.
    /// </summary>
    public AudioSource audioSource;

    [ExcludeDataFromInspector]
    public bool isInitialized;
    /// <summary>
    /// While the last-played entry has this flag, Play does not restart another entry whose source
    /// is still playing, unless repeat is set.
    /// </summary>
    public bool uninterrupted;
    public SoundType soundType;
}

public class SoundManager : SerializedMonoBehaviour {
    [TableList]
    public List<SoundClip> soundClips;
    [HideInInspector]
    public AudioSource audioSource;
    /// <summary>
    /// Static, so the map built by the first Awake serves every SoundManager; keys are SoundType
    /// names.
    /// </summary>
    public static Dictionary<string, float> audioVolume;
    [SerializeField]
    private string awakeClip = string.Empty;
    [SerializeField]
    private bool playOnAwake = true;
    [HideInInspector]
    public float musicVolMod = 1f;
    [SerializeField]
    private bool music;
    private void Awake() {
        audioSource = GetComponent<AudioSource>();
        if (audioVolume == null) {
            audioVolume = new Dictionary<string, float>();
            if (DataStorage.instance.currentData.optionData.audioVolume != null) {
                // The saved dictionary itself is used, so changes through either reference show in
                // both.
                audioVolume = DataStorage.instance.currentData.optionData.audioVolume;
            } else {
                string[] soundTypes = System.Enum.GetNames(typeof(SoundType));
                foreach (var item in soundTypes)
                {
                    audioVolume.Add(item, 1f);
                }
                // Defaults are written back so that the options and the static field share one
                // dictionary.
                DataStorage.instance.currentData.optionData.audioVolume = audioVolume;
            }
        }
    }
    private void FixedUpdate()
    {
        if (music) {
            for (int i = 0; i < soundClips.Count; i++) {
                // Music volume is the music option times the entry volume times musicVolMod, for
                // example 0.5 × 0.8 × 1 = 0.4. Each entry needs an audioSource here.
                soundClips[i].audioSource.volume = DataStorage.instance.currentData.optionData.audioVolume[SoundType.music.ToString()] * soundClips[i].volume * musicVolMod;
            }
        }
    }
    private void Start() {
    }
    private void OnEnable() {
        if (playOnAwake && soundClips.Count > 0) {
            // Without a named awakeClip, the first entry's name is stored in it and kept for later
            // enables.
            if (awakeClip == string.Empty) awakeClip = soundClips[0].name;
            Play(awakeClip);
        }
    }
    public void Play(string clipName, bool repeat = false, bool ignoreWarning = false) {
        foreach(var soundClip in soundClips) {
            // Names match regardless of case, and only the first matching entry is used.
            if (string.Compare(soundClip.name, clipName, true) == 0) {
                if (soundClip.clip.Count == 0) {
                    if (!ignoreWarning) Debug.LogWarning("No clip found for '" + clipName);
                    return;
                }
                
                if (soundClip.audioSource == null) {
                    GameObject s = new GameObject("Sound Source");
                    s.transform.position = transform.position;
                    soundClip.audioSource = s.AddComponent<AudioSource>();
                    soundClip.audioSource.volume = soundClip.volume * audioVolume[soundClip.soundType.ToString()];
                    soundClip.audioSource.pitch = soundClip.pitch;
                    // Random.Range with int arguments excludes the upper bound, so any variant
                    // index can come up.
                    AudioClip clip = soundClip.clip[Random.Range(0, soundClip.clip.Count)];
                    soundClip.audioSource.clip = clip;
                    soundClip.audioSource.Play();
                    // The temporary object lives for the clip length divided by pitch, so a 2 s
                    // clip at pitch 2 lasts 1 s. The field is reset to null, so the next call
                    // builds another object.
                    Destroy(s, clip.length / soundClip.audioSource.pitch);
                    soundClip.audioSource = null;
                }
                else {
                    if (currentSound != null) {
                        // A restart is skipped only when the entry's own source is still playing,
                        // repeat is false, and the last-played entry is this one or is marked
                        // uninterrupted.
                        if (currentSound.name == soundClip.name || currentSound.uninterrupted) {
                            if (soundClip.audioSource.isPlaying && !repeat) return;
                        }
                    }
                    soundClip.audioSource.volume = soundClip.volume * audioVolume[soundClip.soundType.ToString()];

                    AudioClip clip = soundClip.clip[Random.Range(0, soundClip.clip.Count)];
                    soundClip.audioSource.pitch = soundClip.pitch;
                    soundClip.audioSource.clip = clip;
                    soundClip.audioSource.Play();
                }
                // The last-played entry is stored for the interruption check on the next call.
                currentSound = soundClip;
                return;   
            }
        }
        // An unknown name logs an error unless ignoreWarning is set.
        if (!ignoreWarning) Debug.LogError("soundClip with name '" + clipName + "' not found! At " + gameObject.name);
    }
    private SoundClip currentSound;
}
