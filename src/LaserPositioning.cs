/*
 * Spaces lasers evenly along the local x axis, centred on the parent, according to how many are
 * active.
 */
using System.Collections.Generic;
using UnityEngine;

public class LaserPositioning : MonoBehaviour {
    public List<Transform> lasers;
    public float distance;
    public void Reposition() {
        int count = 0;
        for (int i = 0; i < lasers.Count; i++) {
            if (lasers[i].gameObject.activeInHierarchy) count++;
        }
        for (int i = 0; i < count; i++) {
            // Works out to distance * i minus half the total span. For example, with 3 active
            // lasers and distance 1, the first three entries in list order go to -1, 0 and 1.
            lasers[i].transform.localPosition = new Vector3(distance * count * i / count - distance * (count - 1) / 2, lasers[i].transform.localPosition.y, lasers[i].transform.localPosition.z);
        }
    }
}
