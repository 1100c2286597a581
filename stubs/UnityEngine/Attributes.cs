// Stand-in for UnityEngine (the Unity engine): the script attributes - RequireComponent, ContextMenu, HideInInspector. Not the real engine.
using System;

namespace UnityEngine {
	// AddComponent adds the required components first.
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute {
		internal Type m_Type0;
		internal Type m_Type1;
		internal Type m_Type2;

		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
	}

	// A method the editor's context menu runs (the player's `menu` command).
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
	public sealed class ContextMenu : Attribute {
		public readonly string menuItem;

		public ContextMenu(string itemName) { menuItem = itemName; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
}
