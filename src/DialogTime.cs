/*
 * Dialog timing values are shelter, preBattle and afterBattle, declared in that order.
 */
using UnityEngine;

public enum DialogTime
{
    shelter, preBattle, afterBattle
}
