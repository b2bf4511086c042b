// Stand-in for Unity: UnityEngine.Events (UnityAction delegates and UnityEvents; listeners added in code).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public abstract class UnityEventBase
	{
		// A listener that is a method of an engine object keeps that object as its target, so that
		// Instantiate points a copy's listeners at the copy's objects, as Unity does for listeners set
		// in the inspector (e.g. a row prefab's toggle wired to the row's own script).
		class Call
		{
			public Object target;
			public Delegate action;
		}

		List<Call> calls = new List<Call>();

		protected void Add(Delegate action)
		{
			calls.Add(new Call { target = action.Target as Object, action = action });
		}

		protected void Remove(Delegate action)
		{
			calls.RemoveAll(c => c.action.Method == action.Method
				&& ReferenceEquals(c.target != null ? c.target : c.action.Target, action.Target));
		}

		public void RemoveAllListeners() { calls.Clear(); }

		protected IEnumerable<T> Listeners<T>() where T : Delegate
		{
			foreach (Call c in calls.ToArray())
			{
				if (c.target != null && !ReferenceEquals(c.action.Target, c.target))
					c.action = Delegate.CreateDelegate(c.action.GetType(), c.target, c.action.Method);
				yield return (T)c.action;
			}
		}
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }
		public void RemoveListener(UnityAction call) { Remove(call); }
		public void Invoke() { foreach (UnityAction a in Listeners<UnityAction>()) a(); }
	}

	// Abstract in Unity; left concrete here so a field can be typed UnityEvent<T0> directly.
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void RemoveListener(UnityAction<T0> call) { Remove(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Listeners<UnityAction<T0>>()) a(arg0); }
	}
}
