// Stand-in for Unity's UnityEngine.Events.UnityEvent: persistent calls (serialized data: target, method name,
// arguments; Instantiate copies them and remaps the target).
// Host hook: AddPersistentListener(target, method, args) is what a scene file's wired call would be.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string methodName;
		public object[] arguments;
	}

	[Serializable]
	public class UnityEvent
	{
		[SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		public void AddPersistentListener(Object target, string method, params object[] args)
		{
			m_PersistentCalls.Add(new PersistentCall { target = target, methodName = method, arguments = args ?? new object[0] });
		}

		public void Invoke()
		{
			foreach (PersistentCall call in m_PersistentCalls.ToArray())
			{
				if (call.target == null)
					continue;
				MethodInfo method = FindMethod(call.target.GetType(), call.methodName, call.arguments.Length);
				if (method == null)
					throw new MissingMethodException(call.target.GetType().Name, call.methodName);
				try
				{
					method.Invoke(call.target, call.arguments);
				}
				catch (TargetInvocationException e)
				{
					ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				}
			}
		}

		/// <summary>
		/// Matches on name and parameter count only, so among overloads the first one found on the
		/// most-derived type wins; Unity's persistent calls also match the argument types.
		/// </summary>
		private static MethodInfo FindMethod(Type type, string name, int argumentCount)
		{
			for (; type != null; type = type.BaseType)
			{
				foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (method.Name == name && method.GetParameters().Length == argumentCount)
						return method;
				}
			}
			return null;
		}
	}
}
