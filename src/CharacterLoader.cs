/*
 * Loads a character's animator controller and skinned-mesh material from asset bundles. Load(true)
 * starts a coroutine that waits for the animator container, then the material container, and only
 * then sets _isLoaded. Each container assigns its loaded asset to its animator or renderer in a
 * callback. Load(false), or a call after loading has finished, does nothing.
 */
using UnityEngine;
using System.Collections;

public class CharacterLoader : MonoBehaviour
{
    [System.Serializable]
    public class AnimatorContainer
    {
        public Animator animator;

        public AssetBundleObject controllerBundleObject;

        public IEnumerator Load()
        {
            yield return controllerBundleObject.GetSourceAsync(OnLoadFromBundle);


        }

        void OnLoadFromBundle(Object x)
        {
            // The "as" cast gives null for an object of another type, which leaves the animator
            // without a controller.
            animator.runtimeAnimatorController = x as RuntimeAnimatorController;
        }

        public void SetSource(GameObject go)
        {

        }

        public void ClearSource(GameObject go)
        {

        }
    }
    [System.Serializable]
    public class SkinnedMeshContainer
    {
        public SkinnedMeshRenderer renderer;

        public AssetBundleMaterial materialBundleObject;

        public IEnumerator Load()
        {
            yield return materialBundleObject.GetSourceAsync(OnLoadFromBundle);
        }
        void OnLoadFromBundle(Material x)
        {
            // Assigning sharedMaterial uses the loaded material directly, without making a
            // per-renderer copy.
            renderer.sharedMaterial = x;
        }

        public void SetSource(GameObject go)
        {

        }

        public void ClearSource(GameObject go)
        {

        }
    }

    public AnimatorContainer animatorContainer;

    public SkinnedMeshContainer skinnedMeshContainer;
    protected bool _isLoaded;

    public void Load(bool value)
    {
        if (value && !_isLoaded)
            StartCoroutine(LoadAsync());
    }

    IEnumerator LoadAsync()
    {

        yield return animatorContainer.Load();

        yield return skinnedMeshContainer.Load();

        _isLoaded = true;


    }

}
