/*
 * A ScriptableObject asset that holds an array of conversation actors, drawn in the inspector with
 * index labels, plus a name-keyed actor dictionary field.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using Sirenix.Serialization;

[System.Serializable]
public class ListActor : ScriptableObject
{
    [ListDrawerSettings(ShowIndexLabels = true)]
    public Conversation.Actor[] actors;
    public Dictionary<string, Conversation.Actor> _actors;
}
