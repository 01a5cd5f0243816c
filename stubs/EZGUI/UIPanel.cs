// Part of a small replacement for AnBSoft's EZ GUI (not the original), written from the project's callers: UIPanel and its transitions (EZTransition), which run for their duration and then call their end delegates; UIPanelManager's show modes.
using UnityEngine;

public static class UIPanelManager
{
	public enum SHOW_MODE
	{
		BringInForward,
		BringInBack
	}
}

public class EZTransition
{
	public delegate void OnTransitionEndDelegate(EZTransition transition);

	public float duration = 0.3f;
	internal float elapsed;
	OnTransitionEndDelegate m_OnEnd;

	public void AddTransitionEndDelegate(OnTransitionEndDelegate del)
	{
		m_OnEnd += del;
	}

	internal void End()
	{
		if (m_OnEnd != null)
		{
			m_OnEnd(this);
		}
	}
}

// The project brings a panel in with BringInForward and takes it away with BringInBack, hiding it in that
// transition's end delegate. A transition activates the panel, runs for its duration, moving the panel from where it
// is to its place in the scene (EZ GUI's bring-in transitions end there; AquariumUI puts its hidden panel aside and
// counts on that), then calls its end delegates.
public class UIPanel : MonoBehaviour
{
	readonly EZTransition[] m_Transitions = { new EZTransition(), new EZTransition() };
	EZTransition m_Running;
	Vector3 m_Place;
	Vector3 m_From;

	void Awake()
	{
		m_Place = transform.localPosition;
	}

	public bool IsTransitioning
	{
		get { return m_Running != null; }
	}

	public EZTransition GetTransition(UIPanelManager.SHOW_MODE mode)
	{
		return m_Transitions[(int)mode];
	}

	// A transition started over a running one replaces it; the replaced one's end delegates are not called.
	public void StartTransition(UIPanelManager.SHOW_MODE mode)
	{
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
		m_Running = GetTransition(mode);
		m_Running.elapsed = 0f;
		m_From = transform.localPosition;
	}

	void Update()
	{
		if (m_Running == null)
		{
			return;
		}
		m_Running.elapsed += Time.deltaTime;
		transform.localPosition = m_From + (m_Place - m_From) * Mathf.Clamp01(m_Running.elapsed / m_Running.duration);
		if (m_Running.elapsed >= m_Running.duration)
		{
			EZTransition done = m_Running;
			m_Running = null;
			done.End();
		}
	}

	void OnDisable()
	{
		m_Running = null;
	}
}
