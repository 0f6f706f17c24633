/*
 * Runs a FUE as an ordered list of stages inside a UIGameFUEWindow. OnOpen stores the key and
 * window and shows stage 0. Each later SwitchStage call hides the previous stage and shows the
 * next after delayToNextStage, and hiding the last stage asks the window to unload this FUE. Every
 * show and hide reports an analytics event named fue_<key>_<stage>_show or _hide.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

public class UIFUEObject : MonoBehaviour
{
    public float delayToNextStage = 0.3f;
    public int currentStage       = 0;

    public FUEObjectStage[] stages;

    protected UIGameFUEWindow _fueWindow;
    
    public string Key { get; set; }
    
    [System.Serializable]
    public class FUEObjectStage
    {
        public GameObject   stageElements;
        
        public RectTransform textPanelPosition;
        public string        localizationTextKey;

        public UIFUEObject parent;

        public void Show(UIFUEObject fueObject)
        {
            parent = fueObject;
            stageElements.SetActive(true);

            // Without a window the stage elements still turn on, but the text box is left alone.
            if (fueObject._fueWindow == null)
                return;

            if(textPanelPosition != null)
                fueObject._fueWindow.ShowTextBox(localizationTextKey, textPanelPosition);
            else
                fueObject._fueWindow.HideTextBox();
        }
        public void Hide(UIFUEObject fueObject)
        {
            FUEShowMaskAction fueShowMask = stageElements.GetComponent<FUEShowMaskAction>();
            // Stages with a FUEShowMaskAction fade out and deactivate through HideMask instead of
            // switching off at once.
            if(fueShowMask)
            {
                fueShowMask.HideMask();
            }
            else
            {
                stageElements.SetActive(false);
            }
       

            if (fueObject._fueWindow != null)
                fueObject._fueWindow.HideTextBox();
        }
    }
    
    public virtual void OnOpen( string fueKey, UIGameFUEWindow fueWindow )
    {
        Key = fueKey;
        _fueWindow = fueWindow;

        SwitchStage(0);
    }
    
    public virtual void OnClose()
    {
        stages[currentStage].Hide(this);
        var hideKey = "fue_" + Key +"_"+ currentStage + "_hide";
        MonoSingleton<AnalyticsController>.Instance.Call<ITutorialHandler>((x => x.TutorialSequenceInt(hideKey)));
        
    }

    public void SwitchStage( int stageIndex )
    {
        // With 3 stages, indices 0 to 2 show a stage, 3 only hides stage 2 (which unloads the
        // FUE), and larger values do nothing; with no stages, every index does nothing.
        if(stageIndex < stages.Length)
        {
            // currentStage moves immediately, even though the stage appears only after the delay.
            currentStage = stageIndex;
            if(stageIndex > 0)
            {
                HideStage(stageIndex - 1);
                ShowStageWithDelay(stageIndex);
            }else
            {
                ShowStage(stageIndex);
            }
        }
        else if(stageIndex == stages.Length && stageIndex > 0)
        {
            HideStage(stageIndex - 1);
        }
    }

    public void HideStage(int stage)
    {
        stages[stage].Hide(this);
        // For key intro and stage 1 this gives fue_intro_1_hide.
        var hideKey = "fue_" + Key +"_"+ stage + "_hide";
        MonoSingleton<AnalyticsController>.Instance.Call<ITutorialHandler>((x => x.TutorialSequenceInt(hideKey)));
        if(stage == stages.Length - 1)
        {
            _fueWindow.UnloadFUE(Key);
        }
    }

    public void ShowStage(int stage)
    {
        stages[stage].Show(this);
        var showKey = "fue_" + Key + "_"+stage + "_show";
        MonoSingleton<AnalyticsController>.Instance.Call<ITutorialHandler>((x => x.TutorialSequenceInt(showKey)));
    }

    public void ShowStageWithDelay(int stage)
    {
        InvokeHelper.Invoke<int>(ShowStage, stage, delayToNextStage, false);
    }

}
