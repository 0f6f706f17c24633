/*
 * Plays a chip's clips on the Animation component it inherits, taking clip references from a
 * ChipAnimations set. Each Play method first checks that its clip is assigned. It then either
 * starts the clip at once with Animation.Play or queues it with Animation.PlayQueued, and returns
 * whether a clip existed. The IsPlay methods ask the same component whether a clip of that name is
 * running. Clips are addressed by name, so each one must be present on the Animation component
 * under that name.
 */
namespace Match3Engine
{
    using UnityEngine;

    public class ChipAnimationController : AnimationController
    {
        #region attributes

        /// <summary>
        /// Source of clip references; each Play and IsPlay method reads one field of it.
        /// </summary>
        public ChipAnimations animations;

        #endregion attributes

        #region methods

        /// <summary>
        /// Returns false without touching the Animation component when no appear clip is assigned,
        /// so a caller can fall back to another step.
        /// </summary>
        public virtual bool PlayAppearAnimation(bool queued = false)
        {
            if (animations.AppearAnimation)
            {
                if (queued)
                {
                    // PlayQueued waits until the clips currently playing have finished, while Play
                    // starts this clip at once and stops other clips on the same layer.
                    this.animation.PlayQueued(animations.AppearAnimation.name);
                }
                else
                {
                    this.animation.Play(animations.AppearAnimation.name);
                }
                return true;
            }
            return false; 
        }

        public virtual bool PlayDestroyAnimation(bool queued = false)
        {
            if (animations.DestroyAnimation)
            {
                if (queued)
                {
                    this.animation.PlayQueued(animations.DestroyAnimation.name);
                }
                else
                {
                    this.animation.Play(animations.DestroyAnimation.name);
                }
                return true;
            }
            return false;
        }

        public virtual bool PlayIdleAnimation(bool queued = false)
        {
            if (animations.IdleAnimation)
            {
                if (queued)
                {
                    this.animation.PlayQueued(animations.IdleAnimation.name);
                }
                else
                {
                    this.animation.Play(animations.IdleAnimation.name); 
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Queuing the fall clip lets it follow a clip already in progress instead of cutting that
        /// clip off.
        /// </summary>
        public virtual bool PlayFallAnimation(bool queued = false)
        {
            if (animations.FallAnimation)
            {
                if (queued)
                {
                    this.animation.PlayQueued(animations.FallAnimation.name);
                }
                else
                {
                    this.animation.Play(animations.FallAnimation.name);
                }
                return true;
            }
            return false;
        }

        public virtual bool PlayFadeInAnimation(bool queued = false)
        {
            if (animations.FadeInAnimation)
            {
                if (queued)
                {
                    this.animation.PlayQueued(animations.FadeInAnimation.name);
                }
                else
                {
                    this.animation.Play(animations.FadeInAnimation.name);
                }
                return true;
            }
            return false;
        }
        
        public virtual bool PlayFadeOutAnimation(bool queued = false)
        {
            if (animations.FadeOutAnimation)
            {
                if (queued)
                {
                    this.animation.PlayQueued(animations.FadeOutAnimation.name);
                }
                else
                {
                    this.animation.Play(animations.FadeOutAnimation.name);
                }
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// The bump-down clip is the one IsPlayBumpDownAnimation later checks by name.
        /// </summary>
        public virtual bool PlayBumpDownAnimation(bool queued = false)
        {
            if (animations.BumpDownAnimation)
            {
                if (queued)
                {
                    this.animation.PlayQueued(animations.BumpDownAnimation.name);
                }
                else
                {
                    this.animation.Play(animations.BumpDownAnimation.name);
                }
                return true;
            }
            return false;
        }

        public virtual bool PlayLandingAnimation(bool queued = false)
        {
            if (animations.LandingAnimation)
            {
                if (queued)
                {
                    this.animation.PlayQueued(animations.LandingAnimation.name);
                }
                else
                {
                    this.animation.Play(animations.LandingAnimation.name);
                }
                return true;
            }
            return false;
        }

        public virtual bool PlayHintAnimation(bool queued = false)
        {
            if (animations.HintAnimation)
            {
                if (queued)
                {
                    this.animation.PlayQueued(animations.HintAnimation.name);
                }
                else
                {
                    this.animation.Play(animations.HintAnimation.name);
                }
                return true;
            }
            return false;
        }

        public virtual bool PlayLockedAnimation(bool queued = false)
        {
            if (animations.LockedAnimation)
            {
                if (queued)
                {
                    this.animation.PlayQueued(animations.LockedAnimation.name);
                }
                else
                {
                    this.animation.Play(animations.LockedAnimation.name);
                }
                return true;
            }
            return false;
        }

        public virtual bool PlayDefeatAnimation(bool queued = false)
        {
            if (animations.DefeatAnimation)
            {
                if (queued)
                {
                    this.animation.PlayQueued(animations.DefeatAnimation.name);
                }
                else
                {
                    this.animation.Play(animations.DefeatAnimation.name);
                }
                return true;
            }
            return false;
        }

        public virtual bool IsPlayBumpDownAnimation(Animation anim)
        {
            // Reads the clip's name, so the bump-down clip must be assigned before this is called.
            return this.animation.IsPlaying(animations.BumpDownAnimation.name);
        }

        public virtual bool IsPlayIdleAnimation(Animation anim)
        {
            // Needs the idle clip assigned, because it is looked up by name.
            return this.animation.IsPlaying(animations.IdleAnimation.name);
        }

        public virtual bool IsPlayHintAnimation(Animation anim)
        {
            // Needs the hint clip assigned, because it is looked up by name.
            return this.animation.IsPlaying(animations.HintAnimation.name);
        }

        #endregion methods
    }
}
