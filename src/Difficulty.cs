/*
 * Serializable difficulty levels easy, normal and hard, numbered from zero upward.
 */
using UnityEngine;
using System;

[Serializable]
public enum Difficulty
{
    easy, normal, hard
}
