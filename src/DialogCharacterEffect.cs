/*
 * Dialog character effect options are none or shake, and none is the default.
 */
using UnityEngine;

public enum DialogCharacterEffect
{
    none, shake
}
