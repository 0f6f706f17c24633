/*
 * Adds inspector-set trigger names, the animal's animator and object, and two delays, which the
 * conditional chest popup uses to play the reward sequence.
 */
using UnityEngine;

namespace ConditionalChestEvent
{
    public class UIConditionalAnimatedSendingChest : UIAnimatedSendingChest
    {
        [Header("UIConditionalAnimatedSendingChest")]
        public string showRewardAnimationChest;
        public string showRewardAnimationAnimal;
        public Animator animalAnimator;
        public GameObject animal;
        public float chestAnimationDelay;
        public float showRewardPopupDelay;
    }
}
