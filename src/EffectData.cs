/*
 * Serializable record of one timed effect: its time in seconds, prefab, sorting layer and order,
 * position, rotation and scale, plus inspector foldout flags.
 */
using UnityEngine;

[System.Serializable]
public class EffectData
{
    public float m_fTimeSec;
    public GameObject m_goEffect;
    public int m_SortingLayerID;
    public int m_SortingOrder;

    public bool m_bFoldoutOpen = true;
    public bool m_bTransformFoldout = true;
    public Vector3 m_goPos = new Vector3(0, 0, 0);
    public Vector3 m_goRotation = new Vector3(0, 0, 0);
    public Vector3 m_goScale = new Vector3(1, 1, 1);
    public bool m_bSortingFoldout = true;
}
