// Stand-in for UnityEngine (the Unity engine): MonoBehaviour, the base of every game script, with its coroutine calls. Not the real engine.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine {
	public class MonoBehaviour : Behaviour {
		// Lifecycle state, kept by the engine.
		internal bool m_Awoken;
		internal bool m_Started;
		internal bool m_EnabledState; // OnEnable has run and OnDisable has not

		public Coroutine StartCoroutine(IEnumerator routine) {
			return StartCoroutineInternal(routine, null);
		}

		public Coroutine StartCoroutine(string methodName) {
			return StartCoroutine(methodName, null);
		}

		// Starts the method of that name (public or private, none or one argument) as a coroutine.
		public Coroutine StartCoroutine(string methodName, object value) {
			MethodInfo method = Messages.FindMethod(GetType(), methodName, value != null ? 1 : 0);
			if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType)) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = method.GetParameters().Length == 1 ? new object[] { value } : null;
			IEnumerator routine;
			try {
				routine = (IEnumerator)method.Invoke(this, args);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
			return StartCoroutineInternal(routine, methodName);
		}

		Coroutine StartCoroutineInternal(IEnumerator routine, string methodName) {
			if (routine == null)
				throw new NullReferenceException("routine is null");
			if (m_Destroyed || (object)m_GameObject == null || !m_GameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Scheduler.Start(this, routine, methodName);
		}

		// Stops the coroutines that were started by this name.
		public void StopCoroutine(string methodName) {
			Scheduler.StopByName(this, methodName);
		}

		public void StopAllCoroutines() {
			Scheduler.StopAll(this);
		}
	}
}
