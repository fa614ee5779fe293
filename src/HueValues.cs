/*
 * Plain holder for a hue shift, a saturation and a value.
 */
using UnityEngine;

public class HueValues  {
    public float hueShift;
    public float saturation;
    public float value;
}
