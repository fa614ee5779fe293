/*
 * Runs a wave of enemy spawns from a serialized list of entries, each with a delay and a prefab
 * that is either an enemy sequence or a nested wave. A root wave waits for the pre-battle
 * conversation to end, if one exists, before spawning; nested waves are marked as children and
 * start at once. Entries spawn in list order. A root wave then waits until no enemies or sequences
 * remain and reports level completion to the game controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyWave : MonoBehaviour {
    [SerializeField] List<EnemySeqAndDelay> seqAndDelay;
    /// <summary>
    /// Set on the prefab by a parent wave just before the prefab is instantiated, so the clone
    /// starts as a child. Children skip the dialog wait, the counter reset and the level-complete
    /// check.
    /// </summary>
    [HideInInspector]
    public bool child = false;
    /// <summary>
    /// Kept in a field so OnDestroy can unsubscribe the same delegate it added.
    /// </summary>
    System.Action<int, bool> onNextDialog;
    public float duration = 20;
    void Start () {
        BulletController.id = 0;
        // Only the root wave resets the shared sequence counter, so nested waves do not clear
        // counts that belong to sequences already running.
        if (!child) EnemySequence.count = 0;
        if (DataStorage.FindConversation(DialogTime.preBattle) && !child) {
            onNextDialog = (x, end) =>
            {
                if (end) { //dialog end
                    StartCoroutine(StartWave());
                    GameController.instance.StartCoroutine(GameController.instance.ShowStageText());
                }
            };
            DialogSystem.instance.onNextDialog += onNextDialog;
        } else {
            GameController.instance.StartCoroutine(GameController.instance.ShowStageText());
            StartCoroutine(StartWave());
        }
    }

    void OnDestroy()
    {
        if (!child)
            DialogSystem.instance.onNextDialog -= onNextDialog;
    }

    IEnumerator StartWave()
    {
        print(child);
        PlayerController.instance.PauseShoot(false);
        
        for (int i = 0; i < seqAndDelay.Count; i++) {
            yield return new WaitForSeconds(seqAndDelay[i].delay);
            float waveDelay = 0;
            if (seqAndDelay[i].sequence.GetType() == typeof(EnemySequence)) {
                ((EnemySequence)seqAndDelay[i].sequence).mirror = false;
                // An entry that repeats the previous entry's prefab spawns mirrored. The flag is
                // set on the prefab before Instantiate, so the clone gets the value.
                if (i > 0 && seqAndDelay[i].sequence == seqAndDelay[i - 1].sequence) {
                    ((EnemySequence)seqAndDelay[i].sequence).mirror = true;
                }
            } else {
                EnemyWave e = (EnemyWave)seqAndDelay[i].sequence;
                e.child = true;
                // Sums the nested wave's own delays so this wave pauses until the child has
                // finished spawning. For example, child delays 1, 2 and 3 make waveDelay 6
                // seconds.
                for (int j = 0; j < e.seqAndDelay.Count; j++) {
                    waveDelay += e.seqAndDelay[j].delay;
                }
            }
            Instantiate(seqAndDelay[i].sequence, seqAndDelay[i].sequence.transform.position, seqAndDelay[i].sequence.transform.rotation);
            yield return new WaitForSeconds(waveDelay);
        }

        if (!child) {
            // Polls once per frame until both the live enemy list and the running sequence count
            // reach zero.
            while (EnemyController.allEnemies.Count > 0 || EnemySequence.count > 0) {
                yield return null;
            }
            yield return new WaitForSeconds(2f);
            GameController.instance.LevelComplete();
        }
    }
}
