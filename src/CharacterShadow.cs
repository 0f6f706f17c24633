/*
 * Registers this object's shadow data with the shared CharactersShadowController while its
 * renderer is visible and removes it when it is not; SetActive does the same on demand.
 */
using UnityEngine;

public class CharacterShadow : MonoBehaviour
{
    public Transform _transform;
    public Vector3 _scale;
    public Color _color = Color.white;

    private CharactersShadowController.ParticleData _data;
    private CharactersShadowController controller;

    void Awake()
    {
        _data = new CharactersShadowController.ParticleData(_transform, _scale, _color);
        // Read only once, here; if no controller instance exists at Awake, every later add or
        // remove is skipped.
        controller = CharactersShadowController.instance;
    }

    void OnBecameVisible()
    {
        if (controller) controller.AddParticle(_data);
    }

    void OnBecameInvisible()
    {
        if (controller) controller.RemoveParticle(_data);
    }

    public void SetActive(bool state)
    {
        if (controller == null)
            return;

        if (state)
            controller.AddParticle(_data);
        else
            controller.RemoveParticle(_data);
    }

    [ContextMenu("Set Values")]
    void SetValues()
    {
        // The renderer is looked up on the previously assigned target before _transform is
        // replaced by this object's own transform.
        SpriteRenderer sr = null;

        if (_transform)
            sr = _transform.GetComponent<SpriteRenderer>();

        _transform = transform;
        _scale = transform.lossyScale;

        if (sr != null)
        {
            _color = sr.color;
            sr.enabled = false;
        }
    }
}
