// Stand-in of the Unity engine, not Unity itself: audio, animator, particles and UI record what they
// are told for the host's screen print; nothing is heard or drawn.
namespace UnityEngine {
	public class AudioClip : Object { }

	public static class AudioListener {
		public static float volume = 1f;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;

		public void Play() { PlayOneShot(clip); }

		// Recorded only while the listener can hear it.
		public void PlayOneShot(AudioClip c) {
			if (AudioListener.volume > 0f) {
				Engine.Record("sound: " + (c is null ? "none" : c.name));
			}
		}
	}

	public class Animator : Behaviour {
		public void SetBool(string param, bool value) { Set(param, value.ToString()); }
		public void SetTrigger(string param) { Set(param, "trigger"); }
		public void ResetTrigger(string param) { Set(param, "reset"); }
		void Set(string param, string value) { Engine.Record("anim: " + name + " " + param + "=" + value); }
	}

	public class ParticleSystem : Component {
		public float duration = 1f;
		double m_until = -1;

		// Alive for its duration after Play.
		public void Play() {
			m_until = Time.m_time + duration;
			Engine.Record("particles: " + name);
		}

		public bool IsAlive() { return Time.m_time < m_until; }
	}
}

namespace UnityEngine.UI {
	public class Graphic : Behaviour {
		public Color color = Color.white;
	}

	public class Text : Graphic {
		public string text = string.Empty;
	}

	public class Image : Graphic {
		public Sprite sprite;
		public float fillAmount = 1f;
	}
}
