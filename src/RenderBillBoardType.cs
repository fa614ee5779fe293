/*
 * Billboard render modes are Normal, Horizontal and Vertical, and Normal is the default.
 */
using UnityEngine;

public enum RenderBillBoardType
{
    Normal, Horizontal, Vertical
}
