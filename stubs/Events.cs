// Stand-in for the engine's events (UnityEngine.Events): listeners added in code, and persistent
// listeners (a target object, a method name and an argument, as the inspector sets them) that
// clones copy with their target remapped.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	/// <summary>
	/// Invoking an event first runs each persistent call, then the listeners added in code,
	/// iterating over copies of both lists. A persistent call looks up a method of its name on the
	/// target by reflection and passes the stored argument, else the event's argument, else
	/// nothing.
	/// </summary>
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string methodName;
		public object argument;

		internal void Invoke(object dynamicArg, bool hasDynamic)
		{
			if (!target)
				return;
			foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (m.Name != methodName)
					continue;
				ParameterInfo[] p = m.GetParameters();
				if (p.Length == 0 && argument == null && !hasDynamic)
					Engine.Call(target, m, null);
				else if (p.Length == 1 && argument != null && p[0].ParameterType.IsInstanceOfType(argument))
					Engine.Call(target, m, new[] { argument });
				else if (p.Length == 1 && argument == null && hasDynamic)
					Engine.Call(target, m, new[] { dynamicArg });
				else
					continue;
				return;
			}
			Debug.LogError("Persistent listener method " + methodName + " not found on " + target.name);
		}
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		public List<PersistentCall> persistentCalls = new List<PersistentCall>();

		/// <summary>A listener as the inspector sets it: kept by clones, its target remapped.</summary>
		public void AddPersistentListener(Object target, string methodName, object argument = null)
		{
			persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		[NonSerialized]
		List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call) { calls.Add(call); }
		public void RemoveListener(UnityAction call) { calls.Remove(call); }
		public void RemoveAllListeners() { calls.Clear(); }

		public void Invoke()
		{
			foreach (PersistentCall p in persistentCalls.ToArray())
				p.Invoke(null, false);
			foreach (UnityAction call in calls.ToArray())
				Engine.Guard(() => call());
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		[NonSerialized]
		List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { calls.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }
		public void RemoveAllListeners() { calls.Clear(); }

		public void Invoke(T0 arg)
		{
			foreach (PersistentCall p in persistentCalls.ToArray())
				p.Invoke(arg, true);
			foreach (UnityAction<T0> call in calls.ToArray())
				Engine.Guard(() => call(arg));
		}
	}
}
