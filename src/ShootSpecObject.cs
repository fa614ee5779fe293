/*
 * Wraps one ShootSpec in a ScriptableObject so it can be kept as an asset.
 */
using UnityEngine;

public class ShootSpecObject : ScriptableObject
{
    public ShootSpec shootSpec;
}
