/*
 * Dialog screen effect options are none, shake or flash, and none is zero.
 */
using UnityEngine;

public enum DialogScreenEffect
{
    none, shake, flash
}
