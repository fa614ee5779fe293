/*
 * Serializable base that carries a name and offers a linear search returning the first entry whose
 * name matches exactly, or null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class HasName {
    public string name;
    public static HasName FindName(string name, IList<HasName> list) {
        for (int i = 0; i < list.Count; i++) {
            if (list[i].name == name) return list[i];
        }
        return null;
    }
}
