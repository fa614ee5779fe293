/*
 * Serializable shooting modes are burst or stream, and burst is the zero default.
 */
using System;
using UnityEngine;

[Serializable]
public enum ShootType
{
    burst, stream
}
