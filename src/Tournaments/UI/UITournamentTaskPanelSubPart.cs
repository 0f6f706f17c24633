/*
 * Shows the tournament score during a match-3 level and animates every gain. Init creates two
 * counters and opens the panel whenever the logic part starts a level. While the panel is enabled
 * it listens to the part's CurrentScores. A rise spawns a flying label from the slot position to
 * the score label; when it lands, the delta is added to uiMaxScores, and that tweens the displayed
 * uiMinScores up to it and shakes the panel. Any change that is not a rise resets both counters to
 * zero. Init has to run before OnEnable, because OnEnable uses m_Match3Part without a null check.
 */
using System.Collections;
using DG.Tweening;
using InGameEvents;
using Match3Engine;
using Match3Engine.ObjectPool;
using TMPro;
using Tournaments.Match3;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Tournaments.UI
{
public class UITournamentTaskPanelSubPart : UIEventWindow
{
    public string FLY_EFFECT_MATCH3_NAME = "TournamentScoresSimpleCollectEffect";
    
    protected TournamentMatch3TaskLogicPart m_Match3Part;

    [UnityEngine.SerializeField] protected TMP_Text scoresLabel;
    [SerializeField] private string _infoPopupName;
    
    public float shakeDuration = 0.1f;

    protected Sequence sequence;

    /// <summary>
    /// uiMinScores is the number the label shows, and uiMaxScores is the target it tweens toward.
    /// </summary>
    protected ChangingValue<int> uiMinScores;
    protected ChangingValue<int> uiMaxScores;

    public override void Init(CompositeEventItem item) {
        base.Init(item);
        
        uiMinScores = new ChangingValue<int>(0, OnUIMinScoresChanged);
        uiMaxScores = new ChangingValue<int>(0, OnUIMaxScoresChanged);

        m_Match3Part = item.GetPart<TournamentMatch3TaskLogicPart>();
        m_Match3Part.OnStartLevel += OpenWindow;
    }

    public override void OpenWindow() {
        if (m_Match3Part != null && m_Match3Part.IsActive() && m_Match3Part.IsLogicAvailable())
        {
            base.OpenWindow();
            // The tween target goes back to zero each time the panel opens for a level.
            uiMaxScores.Value = 0;
        }
    }

    private void OnEnable() {
        m_Match3Part.CurrentScores.OnValueChanged.AddListener(OnScoresChanged);
    }

    private void OnDisable() {
        if (m_Match3Part != null) {
            m_Match3Part.CurrentScores.OnValueChanged.RemoveListener(OnScoresChanged);
        }
    }

    private void OnDestroy()
    {
        m_Match3Part.OnStartLevel -= OpenWindow;
    }

    protected virtual void OnUIMinScoresChanged(int prevScores, int newScores) {
        scoresLabel.text = string.Format(newScores.ToString());
    }

    protected virtual void OnUIMaxScoresChanged(int prevScores, int newScores) {
        // Killing a running sequence stops two tweens from writing uiMinScores at once. The new
        // tween starts from wherever the old one stopped.
        if (sequence != null && sequence.IsPlaying()) {
            sequence.Kill();
        }

        sequence = DOTween.Sequence();

        // Counts the shown value up to uiMaxScores over one second with an exponential ease-out.
        // Each step fires OnUIMinScoresChanged, which rewrites the label.
        sequence.Append(DOTween.To(() => uiMinScores.Value, x => uiMinScores.Value = x, uiMaxScores.Value, 1f).SetEase(Ease.OutExpo));

        if (shakeDuration > 0) {
            // Shake strength grows with the gain: going from 40 to 90 gives 50 / 10 = 5.
            float shakePower = (newScores - prevScores) / 10f;
            // Rotation is reset to identity when the shake ends so the panel is not left tilted.
            sequence.Join(transform.DOShakeRotation(shakeDuration, shakePower, 10, 90).OnComplete(() => transform.rotation = Quaternion.identity));
        }
            
        sequence.Play();
    }

    protected virtual void OnScoresChanged(int prevScores, int newScores) {
        // Equal values take the reset branch as well.
        if (prevScores < newScores) {
            StartCoroutine(DoCollectScores(newScores - prevScores, m_Match3Part.SlotPosition.Value));
        } else {
            uiMinScores.Value = 0;
            uiMaxScores.Value = 0;
        }
    }

    /// <summary>
    /// Each gain runs its own coroutine, so several labels can be in flight at once, and each adds
    /// its own delta when it arrives.
    /// </summary>
    protected virtual IEnumerator DoCollectScores(int deltaScores, Vector3 bornPosition) {
        Vector3 targetPosition = scoresLabel.transform.position;

        TournamentScoresFlyAnimation flyObj =
            ContentAssistant.main.GetItem<TournamentScoresFlyAnimation>(FLY_EFFECT_MATCH3_NAME,
                bornPosition);

        flyObj.transform.SetParent(MonoSingleton<HUDController>.Instance.SpecialItemsRoot);
        flyObj.transform.localScale = Vector2.one;
        
        flyObj.Text.text = deltaScores.ToString();
        // The flying text ends at the score label's font size.
        flyObj.EndFontSize = scoresLabel.fontSize;
        
        float flyDuration = flyObj.FlyTo(targetPosition, Vector3.one, 1f);

        // The particle and the score update wait until the flight time returned by FlyTo has
        // passed.
        yield return new WaitForSeconds(flyDuration);

        SessionAssistant.main.Pool.Pop("GetElement_match3", new AutoPushParticleEffect.Memento()
        {
            position = targetPosition,
            rotation = Quaternion.identity,
        });

        Destroy(flyObj.gameObject);

        // The target rises only after the label lands. This fires OnUIMaxScoresChanged, which
        // starts the count-up and the shake.
        uiMaxScores.Value += deltaScores;
    }

    public void OpenInfoPopup()
    {
        var win = MonoSingleton<UIMainController>.Instance.GetWindow(_infoPopupName);
        win.OpenWindow();
    }
}
}
