
/*
 * Base for save-resolver behaviours: subclasses decide mismatch handling, the auto-merge behaviour
 * and a debug name, and may override the status and text keys, which default to resolving saves
 * with the server description.
 */
namespace CyroNia.SafetyResolver
{
    public abstract class BaseResolverBehaviour
    {
        public bool IsAutoMergeRequired()
        {
            // Auto-merge is needed only when this behaviour is not a mismatch one and the player
            // is not logged in to Facebook.
            return !IsMismatchBehaviour() && !FacebookActions.IsFacebookLoggedIn();
        }

        public abstract bool IsMismatchBehaviour();
        public abstract AutoMergeBehaviour GetAutoMergeBehaviour();
        public abstract string GetDebugName();

        public virtual ResolveStatus GetResolvingStatus()
        {
            return ResolveStatus.ResolvingSaves;
        }

        public virtual string GetTitleTextKey()
        {
            return "SavesResolver.Title";
        }

        public virtual string GetDescTextKey()
        {
            return "SavesResolver.ServerDescription";
        }
    }
}
