/*
 * Shows one coloured sector of an exploding box. ExplodingBox assigns the sector and speaker
 * materials through Initialize, and DisableSector later plays that sector's removal.
 */
using DG.Tweening;
using Match3Engine;
using Match3Engine.ObjectPool;
using System.Collections.Generic;
using UnityEngine;

public class ExplodingBoxSector : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer sectorSprite;
    [SerializeField]
    private SpriteRenderer speakerSprite;
    [SerializeField]
    private Animation animation;

    const float COLOR_FADE_DURATION = 1f;

    public void Initialize(Material sectorMaterial, Material speakerMaterial)
    {
        sectorSprite.material = sectorMaterial;
        speakerSprite.material = speakerMaterial;
    }

    public void DisableSector()
    {
        SessionAssistant.main.Pool.Pop<AutoPushParticleEffect>("ExplodingBoxSpeakerEffect", new AutoPushParticleEffect.Memento
        {
            position = transform.position,
            rotation = Quaternion.identity
        });
        // Both sprites fade to transparent white over COLOR_FADE_DURATION through DOTween while
        // the pooled effect and the animation play.
        sectorSprite.DOColor(new Color(1, 1, 1, 0), COLOR_FADE_DURATION);
        speakerSprite.DOColor(new Color(1, 1, 1, 0), COLOR_FADE_DURATION);
        animation.Play();
    }
}

/// <summary>
/// Holds one list of sectors per box form, so ExplodingBox can index sectorsList first by form and
/// then by sector.
/// </summary>
[System.Serializable]
public class ExplodingBoxSectorList
{
    public List<ExplodingBoxSector> sectors;
}
