// Stand-in for the Unity engine (skeleton; to be replaced by the real stand-in files).
namespace UnityEngine {
	public class Object { }
	public class GameObject : Object { }
	public class Component : Object { }
	public class Behaviour : Component { }
	public class MonoBehaviour : Behaviour { }
	public class Transform : Component { }
	public struct Vector3 { }
	public struct Quaternion { }
	public struct Rect { }
	public struct Touch { }
	public class ContextMenu : System.Attribute { public ContextMenu(string s) { } }
	public class RequireComponent : System.Attribute { public RequireComponent(System.Type t) { } }
	public class HideInInspector : System.Attribute { }
	public class AudioClip : Object { }
	public class AudioSource : Behaviour { }
	public class Camera : Behaviour { }
	public class Material : Object { }
	public class Texture : Object { }
	public class ParticleSystem : Component { }
	public class Renderer : Component { }
	public class BoxCollider : Component { }
	public class Animation : Behaviour { }
}
