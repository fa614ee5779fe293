/*
 * Sound categories are sfx and music, and sfx is the zero default.
 */
using UnityEngine;

public enum SoundType
{
    sfx, music
}
