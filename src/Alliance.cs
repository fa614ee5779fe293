/*
 * Names the two alliance values, enemy and player; enemy is the default zero.
 */
using UnityEngine;

public enum Alliance
{
    enemy,
    player,
}
