/*
 * Serializable data records: a sprite with a name, and a stage with its name, cloud color and map
 * sprite.
 */
using UnityEngine;

[System.Serializable]
public class SpriteWithName {
    public string name;
    public Sprite sprite;
}

[System.Serializable]
public class Stage {
    public string name;
    public Color cloudColor;
    public Sprite map;
}
