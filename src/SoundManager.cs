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

    public AudioSource audioSource;

    [ExcludeDataFromInspector]
    public bool isInitialized;
    public bool uninterrupted;
    public SoundType soundType;
}

public class SoundManager : SerializedMonoBehaviour {
    [TableList]
    public List<SoundClip> soundClips;
    [HideInInspector]
    public AudioSource audioSource;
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
                audioVolume = DataStorage.instance.currentData.optionData.audioVolume;
            } else {
                string[] sndam = System.Enum.GetNames(typeof(SoundType));
                foreach (var item in sndam)
                {
                    audioVolume.Add(item, 1f);
                }
                DataStorage.instance.currentData.optionData.audioVolume = audioVolume;
            }
        }
    }
    private void FixedUpdate()
    {
        if (music) {
            for (int i = 0; i < soundClips.Count; i++) {
                soundClips[i].audioSource.volume = DataStorage.instance.currentData.optionData.audioVolume[SoundType.music.ToString()] * soundClips[i].volume * musicVolMod;
            }
        }
    }
    private void Start() {
    }
    private void OnEnable() {
        if (playOnAwake && soundClips.Count > 0) {
            if (awakeClip == string.Empty) awakeClip = soundClips[0].name;
            Play(awakeClip);
        }
    }
    public void Play(string clipName, bool repeat = false, bool ignoreWarning = false) {
        foreach(var clp in soundClips) {
            if (string.Compare(clp.name, clipName, true) == 0) {
                if (clp.clip.Count == 0) {
                    if (!ignoreWarning) Debug.LogWarning("No clip found for '" + clipName);
                    return;
                }
                
                if (clp.audioSource == null) {
                    GameObject s = new GameObject("Sound Source");
                    s.transform.position = transform.position;
                    clp.audioSource = s.AddComponent<AudioSource>();
                    clp.audioSource.volume = clp.volume * audioVolume[clp.soundType.ToString()];
                    clp.audioSource.pitch = clp.pitch;
                    AudioClip lastCl = clp.clip[Random.Range(0, clp.clip.Count)];
                    clp.audioSource.clip = lastCl;
                    clp.audioSource.Play();
                    Destroy(s, lastCl.length / clp.audioSource.pitch);
                    clp.audioSource = null;
                }
                else {
                    if (currentSound != null) {
                        if (currentSound.name == clp.name || currentSound.uninterrupted) {
                            if (clp.audioSource.isPlaying && !repeat) return;
                        }
                    }
                    clp.audioSource.volume = clp.volume * audioVolume[clp.soundType.ToString()];

                    AudioClip cs = clp.clip[Random.Range(0, clp.clip.Count)];
                    clp.audioSource.pitch = clp.pitch;
                    clp.audioSource.clip = cs;
                    clp.audioSource.Play();
                }
                currentSound = clp;
                return;   
            }
        }
        if (!ignoreWarning) Debug.LogError("soundClip with name '" + clipName + "' not found! At " + gameObject.name);
    }
    private SoundClip currentSound;
}
