/*
 * Displays one tournament cup: its sprites, earned stars, progress bar and text, and the
 * animations and tooltips around them. SetItem binds the cup id and sprites first, and SetProgress
 * must run before ShowRewardTooltip, which reads the stored previous progress through
 * Nullable.Value. Each SetProgress call compares the incoming progress with the last one shown.
 * Stars are set from the old rank, the bar and text animate from the old points to the new, and
 * one star-received animation plays for each rank gained. The tooltip handlers open windows
 * through UIMainController and send a "Cup_tap" analytics event.
 */
using DG.Tweening;
using TournamentCup;
using UnityEngine;

public class CupView : MonoBehaviour
{
	[SerializeField]
	private string _tooltipCupNamePopup = "TextTooltip";

	[SerializeField]
	private GameObject[] _stars;

	[SerializeField]
	private TMPro.TMP_Text[] _progressText;

	[SerializeField]
	private RectTransform _tooltipAnchor;

	[SerializeField]
	private string _tooltipRewardPopup;

	[SerializeField]
	private GameObject _gift;

	[SerializeField]
	private Animation _mainAnimation;

	[SerializeField]
	private string _defaultIdleAnimationName;

	[SerializeField]
	private string _noPointsIdleAnimationName;

	[SerializeField]
	private string _cupAppearAnimationName;

	[SerializeField]
	private Animation[] _starReceivedAnimations;

	[SerializeField]
	private float _starAnimationDelay;

	[SerializeField]
	private UIProgressBar _profressBar;

	[SerializeField]
	private UnityEngine.UI.Image _defaultImage;

	[SerializeField]
	private UnityEngine.UI.Image _shadowImage;

	[SerializeField]
	private float _textAnimDuration;

	public string CupId { get; private set; }

	/// <summary>
	/// Last progress passed to SetProgress, used as the starting point of every animation; null
	/// until the first call.
	/// </summary>
	private CupProgress? _prevProgress;

	/// <summary>
	/// Value driven by the text tween; each tween step writes it back and refreshes the labels.
	/// </summary>
	private int _textAnimValue;

	public void SetItem(CupItem item)
	{
		CupId = item.id;

		_defaultImage.sprite = item.defaultSprite.GetSource();
		_defaultImage.SetNativeSize();

		_shadowImage.sprite = item.shadowSprite.GetSource();
		_shadowImage.SetNativeSize();
	}

	public void SetProgress(CupProgress progress)
	{
		// On the first call the previous and new progress are the same, so no points or star
		// animations play.
		if (_prevProgress == null)
		{
			_prevProgress = progress;
		}

		// Stars reflect the old rank here; PlayAnimations then plays a received-animation for each
		// newly gained rank.
		UpdateStars(_prevProgress.Value);
		UpdateProgressBarAndText(progress);
		PlayAnimations(progress);

		_prevProgress = progress;
		int rank = _prevProgress.Value.rank;
		// The gift is shown while rank is below MAX_RANK (3), that is, while a further rank reward
		// exists.
		_gift.SetActive(rank < CupSettings.MAX_RANK);
	}

	public void ShowCupNameTooltip()
	{
		var item = MonoSingleton<GameController>.Instance.CupController.GetCupItemById(CupId);
		var popup = MonoSingleton<UIMainController>.Instance.GetWindow<UITextTooltip>(_tooltipCupNamePopup);
		var text = Language.Get(item.tooltipTextKey.key, item.tooltipTextKey.sheet);
		popup.SetData(text, _tooltipAnchor.position);
		popup.OpenPopup();

		TrackTap();
	}

	public void ShowRewardTooltip(Transform anchor)
	{
		// ranks[r].pack is the reward for reaching rank r + 1, so a cup shown at rank 1 previews
		// ranks[1].pack; at MAX_RANK there is none.
		int rank = _prevProgress.Value.rank;

		if (rank == CupSettings.MAX_RANK)
		{
			return;
		}

		var popup = MonoSingleton<UIMainController>.Instance.GetWindow<UIRewardTooltipPopup>(_tooltipRewardPopup);

		if (popup)
		{
			var item = MonoSingleton<GameController>.Instance.CupController.GetCupItemById(CupId);
			var pack = item.ranks[rank].pack;
			popup.SetData(pack.Products, anchor.position);
			popup.OpenWindow();

			TrackTap();
		}
	}

	private void TrackTap()
	{
		// The analytics event uses the controller's current progress, which can differ from the
		// progress this view last displayed.
		var progress = MonoSingleton<GameController>.Instance.CupController.GetCupProgress(CupId);
		var dto = new DTOTrackProfile("Cup_tap", CupId, progress);

		MonoSingleton<AnalyticsController>.Instance.Call<IProfileHandler>(x => x.TrackProfile(dto));
	}

	private void UpdateProgressBarAndText(CupProgress progress)
	{
		var totalPoints = progress.requiredPoints;
		int collectedPoints = progress.collectedPoints;

		var rank = _prevProgress.Value.rank;

		// Within the same rank the bar moves from the old points to the new and animates only when
		// they differ.
		if (rank == progress.rank)
		{
			int prevCollectedPoints = _prevProgress.Value.collectedPoints;
			_profressBar.SetData(totalPoints, collectedPoints, prevCollectedPoints, prevCollectedPoints != collectedPoints);

			AnimateProgressText(prevCollectedPoints, collectedPoints, totalPoints);
		}
		else
		{
			// After a rank change the bar is emptied, then filled from zero. For example, 80/100
			// at rank 0 becoming 20/150 at rank 1 animates 0 to 20 of 150.
			_profressBar.SetData(totalPoints, 0, 0);
			_profressBar.SetData(totalPoints, collectedPoints, 0, collectedPoints > 0);

			AnimateProgressText(0, collectedPoints, totalPoints);
		}
	}

	private void AnimateProgressText(int from, int to, int max)
	{
		if (from == to)
		{
			// Equal values need no tween, so the text is set directly.
			UpdateProgressText(to, max);
		}
		else
		{
			_textAnimValue = from;
			// DOTween steps the integer from 'from' to 'to' over _textAnimDuration, rewriting
			// every label at each step.
			var tween = DOTween.To(() => _textAnimValue, x =>
			{
				_textAnimValue = x;
				UpdateProgressText(x, max);
			}, to, _textAnimDuration);
		}
	}

	private void UpdateProgressText(float collected, int required)
	{
		// Writes "collected/required" to every progress label, for example "20/150".
		var text = string.Format("{0}/{1}", collected, required);

		for (int i = 0; i < _progressText.Length; i++)
		{
			_progressText[i].text = text;
		}
	}

	private void UpdateStars(CupProgress progress)
	{
		for (int i = 0; i < _stars.Length; i++)
		{
			// Star i is lit when i < rank, so rank 2 lights stars 0 and 1.
			_stars[i].SetActive(i < progress.rank);
		}
	}

	private void PlayAnimations(CupProgress newProgress)
	{
		// No points at all plays the no-points idle; the first points since the last display play
		// the appear animation; otherwise the default idle plays.
		if (newProgress.totalPoints == 0)
		{
			_mainAnimation.Play(_noPointsIdleAnimationName);
		}
		else
		{
			var prevProgress = _prevProgress.Value;

            if (prevProgress.totalPoints == 0)
			{
				_mainAnimation.Play(_cupAppearAnimationName);
			}
			else
			{
                _mainAnimation.Play(_defaultIdleAnimationName);
			}
		}

        var delay = 0f;

        // Delays accumulate per gained rank. From rank 0 to rank 2 with delay d, star 0 plays at d
        // and star 1 at 2d.
        for (int i = _prevProgress.Value.rank; i < newProgress.rank; i++)
		{
			delay += _starAnimationDelay;
			// Copied to a local so each scheduled closure plays its own star animation.
			var starAnimation = _starReceivedAnimations[i];
			InvokeHelper.Invoke(() => starAnimation.Play(), delay);
		}
    }
}
