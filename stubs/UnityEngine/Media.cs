// Stand-in for the Unity engine, not the engine itself: the camera, sound, texture, line and UI
// components that the scripts use. Nothing is rendered or played; they hold their values.
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		/// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (var o in Engine.Active().Where(o => o.tag == "MainCamera"))
				{
					var c = o.GetComponent<Camera>();
					if (c != null && c.enabled)
						return c;
				}
				return null;
			}
		}
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1;
		public float volume = 1;
	}

	public class Texture2D : Object { }

	public class LineRenderer : Component
	{
		internal Vector3[] positions = new Vector3[2];

		public void SetPosition(int index, Vector3 position) => positions[index] = position;
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text;
	}

	public class Image : MonoBehaviour { }
}
