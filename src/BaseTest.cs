using UnityEngine;

/// <summary>
/// Base of the QA auto-players of test builds (levels, quests). Once the game is ready it runs
/// OnInit, then OnUpdate every frame: a run that lasts longer than timeout seconds is cut short
/// with DoNext, and a window that is open is handed to SoftCloseInMatch3Window to be dismissed.
/// Outside test builds the object switches itself off.
/// </summary>
public abstract class BaseTest : MonoBehaviour
{
	public bool autostart = true;
	[SerializeField] protected float timeout = 120f;

	protected bool m_IsReady;
	protected float m_CurrentTime;

	protected virtual void Awake()
	{
		gameObject.SetActive(ResourceManager.GetGameSettings().IsTest);
	}

	protected virtual void OnEnable()
	{
		GameController.OnGameReady += OnGameReady;
	}

	public virtual void OnDisable()
	{
		GameController.OnGameReady -= OnGameReady;
	}

	protected void OnGameReady()
	{
		m_IsReady = true;
		OnInit();
	}

	protected virtual void OnInit()
	{
		m_CurrentTime = 0f;
	}

	private void Update()
	{
		if (m_IsReady)
		{
			OnUpdate();
		}
	}

	protected virtual void OnUpdate()
	{
		m_CurrentTime += Time.deltaTime;
		if (timeout > 0f && m_CurrentTime > timeout)
		{
			DoNext();
		}

		if (MonoSingleton<UIMainController>.HasInstance)
		{
			UIBaseWindow window = MonoSingleton<UIMainController>.Instance.GetLastWindow();
			if (window != null)
			{
				SoftCloseInMatch3Window(window);
			}
		}
	}

	/// <summary>
	/// Gives up the current run and starts over.
	/// </summary>
	protected virtual void DoNext()
	{
		m_CurrentTime = 0f;
	}

	/// <summary>
	/// Dismisses a window that stands in the way of the run.
	/// </summary>
	protected virtual void SoftCloseInMatch3Window(UIBaseWindow window)
	{
		window.CloseWindow();
	}
}
