/*
 * Loading-screen window that shows a progress bar driven by a swappable loading mode. It shows a
 * random tooltip when SceneName is "Match3Scene" and the logo otherwise. OpenWindow starts an
 * updater that calls UpdateProgressBar every 0.1 s, and ChangeLoadingMode picks which
 * BaseLoadingMode supplies the value and text. CloseWindow reschedules itself through InvokeHelper
 * until enough frame time has passed since the last close. Once the window reports completely
 * closed, SwitchState tells the GameController, if one exists, to finish loading.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UISceneLoadingScreen : UIBaseWindow, IUIDisableAutoClose
{
    public enum LoadingMode
    {
        Default,
        Resources,
        Locations
    }
    
    private bool hint = default;
    
    [System.NonSerialized] public string SceneName;
    
    [Header("Progress Bar")]
    public TMP_Text firstTextElement;
    public TMP_Text lastTextElement;
    public Slider progressBar;
    public UIUpdater progressBarUpdater;
    
    [Header("Hint")]
    public TMP_Text hintTextElement;
    public string[] hintTextKeys;
    
    [Header("Match3 Tooltips")] 
    public GameObject logo;
    public GameObject tooltipContainer;
    public GameObjectArraySO tooltipPrefabs;
    
    [Header("Loading Screens")] 
    public GameObject[] loadersArray;
    
    private static float doValueDuration = 0.5f;
            
    public float minCloseTime = 1f;
    public float tooltipCloseTime = 2f;
    
    /// <summary>
    /// Grows by Time.deltaTime every frame in Update and is reset to 0 only when a close actually
    /// goes ahead, so it measures time since the last close.
    /// </summary>
    private float     closeTimer;
    private Tween     _loadingTextTween;

    private BaseLoadingMode _currentLoadingMode;
    
    private GameObject m_currentTooltip;

    /// <summary>
    /// One instance per mode, created with the window, so switching back to a mode reuses the same
    /// object.
    /// </summary>
    private readonly Dictionary<LoadingMode, BaseLoadingMode> _loadingModes =
        new Dictionary<LoadingMode, BaseLoadingMode>()
        {
            {LoadingMode.Default, new DefaultLoadingMode()},
            {LoadingMode.Resources, new ResourcesLoadingMode()},
            {LoadingMode.Locations, new LocationsLoadingMode()},
        };

    /// <summary>
    /// Tooltip instances keyed by prefab index, so each prefab is instantiated at most once and
    /// then reused.
    /// </summary>
    private Dictionary<int, GameObject> m_tooltips = new Dictionary<int, GameObject>();
    
    protected override void CreateWindow()
    {
        base.CreateWindow();
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        
        Tooltips(SceneName == "Match3Scene");
        
        progressBarUpdater.StartUpdater(UpdateProgressBar, 0.1f);
    }

    public override void CloseWindow()
    {
        // The remaining wait is the required time minus the elapsed time. For example, with
        // minCloseTime 1, closeTimer 0.3 and deltaTime 0.02, t is 0.68, so the close is retried in
        // 0.68 s.
        var t = SceneName == "Match3Scene" ? tooltipCloseTime : minCloseTime;
        t -= closeTimer + Time.deltaTime;
        // A remainder of one frame or less closes at once rather than scheduling a near-zero
        // retry.
        if (t > Time.deltaTime)
        {
            InvokeHelper.Invoke(CloseWindow, t, false);
            return;
        }
        closeTimer = 0;
        
        base.CloseWindow();
        
        progressBarUpdater.StopUpdater();
        // Runs after the updater stops, so nothing overwrites the tween that fills the bar.
        progressBar.DOValue(1, doValueDuration); 
    }

    public override void SwitchState(WindowState state) 
    {
        base.SwitchState(state);

        // FullCompleteLoading is called on every state switch that finds the window completely
        // closed.
        if (IsWindowCompletelyClosed() && MonoSingleton<GameController>.HasInstance) 
        {
            MonoSingleton<GameController>.Instance.FullCompleteLoading(); 
        }
    }

    public void ChangeLoadingMode(LoadingMode loadingMode)
    {
        _currentLoadingMode = _loadingModes[loadingMode];
        
        if (IsWindowVisible())
        {
            // Runs only while visible; a hidden window just stores the mode for the next
            // OpenWindow.
            firstTextElement.text = _currentLoadingMode.GetLoadingEndAnimationText();
            progressBarUpdater.StartUpdater(UpdateProgressBar, 0.1f);
        }
    }

    private void UpdateProgressBar()
    {
        if (_currentLoadingMode != null)
        {
            var value = _currentLoadingMode.GetProgressValue();
            // Forward moves animate over 0.5 s. An equal or lower value, such as a new mode
            // starting from zero, is set instantly.
            if (progressBar.value < value)
            {
                progressBar.DOValue(value, doValueDuration);   
            }
            else
            {
                progressBar.value = value;
            }
            lastTextElement.text = _currentLoadingMode.GetProgressText();
        }
    }
    
    public void Tooltips(bool enable)
    {
        if (enable)
        {
            logo.SetActive(false);
            ShowTooltips();
        }
        else
        {
            if (!logo.activeInHierarchy)
                logo.SetActive(true);
            HideTooltips();
        }
    }

    private void ShowTooltips()
    {
        // The previous tooltip is hidden so only the newly picked one stays active.
        if (m_currentTooltip)
        {
            m_currentTooltip.SetActive(false);
        }
        
        // The integer overload excludes the upper bound, so the index is in [0, Length).
        var index = Random.Range(0, tooltipPrefabs.array.Length);
        if (!m_tooltips.ContainsKey(index))
        {
            m_currentTooltip = Instantiate(tooltipPrefabs.array[index], tooltipContainer.transform, false);
            m_tooltips.Add(index, m_currentTooltip);
        }
        else
        {
            m_currentTooltip = m_tooltips[index];
        }
        
        m_currentTooltip.SetActive(true);
        
        tooltipContainer.SetActive(true);
    }

    private void HideTooltips()
    {
        if (tooltipContainer.activeInHierarchy)
            tooltipContainer.SetActive(false);
    }
    
    /// <summary>
    /// Empty override, so the Escape key never closes the loading screen.
    /// </summary>
    public override void TryCloseWindowByEscapeButton()
    {
    }
    
    public void SwitchLoader(string loaderName)
    {
        foreach (var t in loadersArray)
        {
            // Activates only the loaders whose GameObject name matches; an unknown name hides them
            // all.
            t.SetActive(t.name == loaderName);
        }
    }

    private void Update()
    {
        closeTimer += Time.deltaTime;
    }
}
