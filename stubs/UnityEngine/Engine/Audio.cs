// Part of the stand-in for the Unity engine: AudioClip, AudioSource and AudioListener, which hold their state and play nothing.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		// In seconds; 0 when unknown, and then a playing source plays until stopped.
		public float length { get; internal set; }
	}

	public class AudioSource : Behaviour
	{
		AudioClip m_Clip;
		bool m_Playing;
		double m_StartTime;

		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public float pan { get; set; }
		public float maxDistance { get; set; } = 500f;
		public bool loop { get; set; }

		// Unscaled time, as sound ignores Time.timeScale: the frames run so far.
		static double now { get { return Time.frameCount * Time.step; } }

		// A new clip stops the one playing, as in Unity.
		public AudioClip clip
		{
			get { return m_Clip; }
			set
			{
				if (!ReferenceEquals(value, m_Clip))
				{
					m_Playing = false;
				}
				m_Clip = value;
			}
		}

		// True from Play until Stop, or until the clip's length has passed at this pitch (never, when looping).
		public bool isPlaying
		{
			get
			{
				if (!m_Playing || !m_Clip)
				{
					return false;
				}
				if (!loop && m_Clip.length > 0f && (now - m_StartTime) * Math.Abs(pitch) >= m_Clip.length)
				{
					m_Playing = false;
				}
				return m_Playing;
			}
		}

		// As in Unity, a disabled or inactive source does not play, and disabling one stops it.
		public void Play()
		{
			m_Playing = m_Clip && enabled && gameObject.activeInHierarchy;
			m_StartTime = now;
		}

		public void Stop()
		{
			m_Playing = false;
		}

		internal override void Refresh()
		{
			if (!enabled || !gameObject.activeInHierarchy)
			{
				m_Playing = false;
			}
			base.Refresh();
		}
	}

	public static class AudioListener
	{
		public static float volume { get; set; } = 1f;
	}
}
