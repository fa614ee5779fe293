/*
 * A serializable choice between the normal and enhanced control types; normal is zero.
 */
using System;

[Serializable]
public enum ControlType {
    normal, enhanced
}
