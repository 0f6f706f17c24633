/*
 * Drives a prize wheel for the spin event item's current segment. OpenWindow runs SetSettings to
 * reset state and then SpawnReward to place one reward icon per child pack under the matching
 * root. StartSpin, either directly or through CheckTimeAndStartSpin, picks a weighted sector and
 * tweens the wheel. It also schedules OnSpinDone after _animDuration. When the rotation tween
 * completes, ShowReward runs after _delayBeforeReward, closes this window and opens the reward
 * window with the won pack. _rotationIsAvailable allows one spin per SetSettings, and
 * _availableClose blocks CloseWindow until OnSpinDone has run, which ShowReward's own CloseWindow
 * call depends on.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Match3Engine;
using Products;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Spin
{
    public class UISpinEventPopup: UIEventWindow
    {
        
        private SpinEventItem                    spinEventItem;
        /// <summary>
        /// Segment whose icons are currently spawned; SpawnReward compares it by reference to skip
        /// rebuilding.
        /// </summary>
        private SegmentWithNestedProductsPackWithWeight _currentSegment;
        /// <summary>
        /// Sector won by the previous spin; the next rotation is measured from it, and SetSettings
        /// resets it to 0 together with the wheel angle.
        /// </summary>
        private int                              _indexPreviousSector;
        private Vector3                          _rotationEndValue;
        private bool                             _rotationIsAvailable;
        private bool                             _availableClose;
        /// <summary>
        /// Extra degrees added to each spin, drawn from [_minRandomValue, _maxRandomValue].
        /// </summary>
        private float                          _sectorOffset;


        [SerializeField] private RectTransform   _wheel;
        private int                              _rewardIndex;
        /// <summary>
        /// Icons spawned for _currentSegment, destroyed when the segment changes.
        /// </summary>
        private List<UIBaseProduct>              _rewardList = new List<UIBaseProduct>();
        
        [Header("SpinEvent")] 
        [SerializeField] private List<RewardDisplaySettings> rewardRoots = new List<RewardDisplaySettings>();
        
        [SerializeField] private float                    _animDuration = 1;
        [SerializeField] private Animator                 _animator;
        [SerializeField] private string                   _triggerName;
        [SerializeField] private AnimationCurve           _scaleAnimationCurve;
        [SerializeField] private AnimationCurve           _rotateAnimationCurve;
        [SerializeField] private Vector3                  _animationScale;
        [SerializeField] private string                   _rewardWindowId;
        [SerializeField] private Button                   _buttonRotate;
        [SerializeField] private UnityEvent               _onStartSpin;
        [SerializeField] private UnityEvent               _onEndSpin;
        [SerializeField] private TMP_Text                   _titleText;

        /// <summary>
        /// Whole extra turns per spin; the integer Random.Range excludes its upper bound, which is
        /// why RotateWheel passes _maxTurnovers + 1.
        /// </summary>
        [SerializeField] private int _minTurnovers      = 3;
        [SerializeField] private int _maxTurnovers      = 5;
        /// <summary>
        /// With LocalAxisAdd the end value is added to the current rotation, so RotateWheel only
        /// has to compute the delta from the previous sector.
        /// </summary>
        [SerializeField] private RotateMode _rotateMode = RotateMode.LocalAxisAdd;
        [SerializeField] private float _minRandomValue;
        [SerializeField] private float _maxRandomValue;
        [SerializeField] private float _delayBeforeReward = 1;

        /// <summary>
        /// Spins only when ReliableTimeUtility.CheckWithWarning reports true.
        /// </summary>
        public void CheckTimeAndStartSpin()
        {
            if (ReliableTimeUtility.CheckWithWarning())
            {
                StartSpin();
            }
        }

        /// <summary>
        /// Silently ignored after a spin has started or when no segment exists; otherwise schedules
        /// OnSpinDone, starts the tweens, and locks both closing and the button.
        /// </summary>
        public void StartSpin() 
        {
            if(!_rotationIsAvailable || _currentSegment == null)
                return;

            Debug.Log("Spin Start");

            InvokeHelper.Invoke(OnSpinDone, _animDuration);
            RotateWheel();
            _availableClose = false;
            _buttonRotate.interactable = false;
        }

        /// <summary>
        /// Re-allows closing and notifies the item; the rotate button stays disabled until the next
        /// SetSettings.
        /// </summary>
        public void OnSpinDone()
        {
            _availableClose = true;
            (Item as SpinEventItem).OnSpinDone();
            _onEndSpin.Invoke();
        }
        /// <summary>
        /// Close requests made while a spin is running are dropped.
        /// </summary>
        public override void CloseWindow()
        {
            if (_availableClose)
            {
                base.CloseWindow();
            }
        }

        /// <summary>
        /// SetSettings must run first because it assigns spinEventItem, which SpawnReward reads.
        /// </summary>
        public override void OpenWindow()
        {
            base.OpenWindow();
            SetSettings();
            SpawnReward();
        }

        /// <summary>
        /// Установка параметров
        /// </summary>
        public void SetSettings()
        {
            // Zeroing the wheel and the previous sector together keeps the next spin's delta
            // consistent with the visible angle.
            _indexPreviousSector      = 0;
            _wheel.localRotation      = Quaternion.identity;
            spinEventItem             = Item as SpinEventItem;
            _rotationIsAvailable      = true;
            _availableClose           = true;
            _buttonRotate.interactable = true;
            
            SetTextByKey();
        }

        /// <summary>
        /// Создание наград
        /// </summary>
        public void SpawnReward()
        {
            // Rebuilds only when the item returns a different segment; if it now returns null, the
            // old icons are still destroyed and StartSpin refuses to run.
            if (_currentSegment != spinEventItem.GetCurrentSegment())
            {
                foreach (var reward in _rewardList)
                {
                    Destroy(reward.gameObject);
                }

                _rewardList.Clear();

                _currentSegment = spinEventItem.GetCurrentSegment();
                if (_currentSegment == null)
                    return;
                
                var childPacks = _currentSegment.productsPack.ChildPacks;

                for (int i = 0; i < childPacks.Count; i++)
                {
                    // Roots flagged isShowIcon get nothing spawned; the other roots show the UI of
                    // only the first product of their pack.
                    if (!rewardRoots[i].isShowIcon)
                    {
                        var rewardItem = Instantiate(childPacks[i].Products[0].Source.GetUI(),
                            rewardRoots[i].transform);
                        rewardItem.Origin = childPacks[i].Products[0];
                        _rewardList.Add(rewardItem);
                    }
                }
            }
        }

        /// <summary>
        /// Вращение колеса рулетки
        /// </summary>
        public void RotateWheel()
        {   
            if (!_rotationIsAvailable)
                return;

            _onStartSpin.Invoke();
            
            _rotationIsAvailable = false;
            
            // Only the out index is used; it picks the pack in ShowReward and the target sector
            // below.
            _currentSegment.productsPack.WeightedPacks.GetRandomWeightedItem(out _rewardIndex);
            
             _sectorOffset = Random.Range(_minRandomValue,_maxRandomValue);
             
            // Example with 8 roots, previous sector 2, reward 5, 4 turns and an offset of 10:
            // ((5-2)*0.125+4)*360+10 = 1585 degrees added. A lower reward index gives a negative
            // fraction, which the whole turns outweigh.
            _rotationEndValue = new Vector3(0f, 0f,
                ((_rewardIndex - _indexPreviousSector) * (1f / rewardRoots.Count) +
                 Random.Range(_minTurnovers, (_maxTurnovers + 1))) * 360f + _sectorOffset);
            
            _wheel.DORotate(_rotationEndValue, _animDuration, _rotateMode).SetEase(_rotateAnimationCurve).OnComplete((() =>
            {
                // The reward is shown only after the rotation finishes plus _delayBeforeReward.
                InvokeHelper.Invoke(ShowReward, _delayBeforeReward);
            }));
            _wheel.DOScale(_animationScale, _animDuration).SetEase(_scaleAnimationCurve);
            // Stored after the angle is computed so that the next spin measures from this sector.
            _indexPreviousSector = _rewardIndex;
            _animator.SetTrigger(_triggerName);
        }

        /// <summary>
        /// Отображение попа наград
        /// </summary>
        private void ShowReward()
        {
            
            // If the reward window is not found, nothing happens and this popup stays open.
            var gifts = _currentSegment.productsPack.ChildPacks[_rewardIndex];
            var rewardWindow =
                MonoSingleton<UIMainController>.Instance.GetWindow<UIBaseRewardPopup>(_rewardWindowId);
            if (rewardWindow != null)
            {
                CloseWindow();
                rewardWindow.GiftsPack = gifts;
                rewardWindow.OpenPopup();
            }
        }


        private void SetTextByKey()
        {
            // The title is localized only when _titleText is set and both key and sheet are
            // non-empty; otherwise it stays unchanged.
            var segment = spinEventItem.GetCurrentSegment();
            if (segment == null)
                return;
            var key = segment.text.key;
            var category = segment.text.sheet;

            if (_titleText != null && !string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(category))
            {
                _titleText.text = Language.Get(key, category);
            }
        }
    }
}
