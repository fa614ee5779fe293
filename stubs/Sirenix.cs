// Stand-in for the Odin Inspector package (Sirenix.OdinInspector, Sirenix.Serialization): inspector attributes that do nothing
// and the plain serialized bases (the core's cloning copies their dictionaries).
using System;
using UnityEngine;

namespace Sirenix.OdinInspector
{
	public class SerializedMonoBehaviour : MonoBehaviour { }
	public class SerializedScriptableObject : ScriptableObject { }
	public class TableListAttribute : Attribute { }
	public class ListDrawerSettingsAttribute : Attribute { public bool ShowIndexLabels; }
}

namespace Sirenix.Serialization
{
	public class ExcludeDataFromInspectorAttribute : Attribute { }
}
