/*
 * Fades a building location skin by tinting its sprite renderers and generated overlay meshes. Two
 * colour properties push every change straight to the renderers and meshes, which lets DOTween
 * animate them through plain getters and setters. SetSkin starts both colours at their "from"
 * values and tweens them to the "to" values after a delay; ForceSetSkin jumps directly to one end.
 * A mesh is hidden while its overlay alpha is zero and shown again once it is not.
 */
using BuildingChildItems;
using DG.Tweening;
using UnityEngine;

public class BuildingLocationComponent : BuildingSkinComponent
{
    [SerializeField] private SpriteRenderer[] renderers;
    public SpriteRenderer[] Renderers { get { return renderers; } }

    private Color _currentColor;

    /// <summary>
    /// Setting this recolours every sprite renderer, so each tween step is visible immediately.
    /// </summary>
    protected Color currentColor
    {
        get
        {
            return _currentColor;
        }
        set
        {
            _currentColor = value;
            OnColorChange();
        }
    }

    [SerializeField] private GeneratedMesh[] meshes;

    public GeneratedMesh[] Meshes
    {
        get { return meshes; }
    }

    private Color _currentMeshColor;

    /// <summary>
    /// Setting this recolours every generated mesh and may toggle its GameObject.
    /// </summary>
    protected Color currentMeshColor
    {
        get
        {
            return _currentMeshColor;
        }
        set
        {
            _currentMeshColor = value;
            OnMeshColorChange();
        }
    }

    /// <summary>
    /// Starting sprite tint, a dim grey; toColor is the final tint.
    /// </summary>
    public Color fromColor = new Color(0.4f, 0.4f, 0.4f, 1f);
    public Color toColor = Color.white;
    
    /// <summary>
    /// The overlay starts about two-thirds opaque and fades to fully transparent, which hides the
    /// meshes at the end.
    /// </summary>
    public Color fromMeshColor = new Color(0f, 0f, 0f, 0.667f);
    public Color toMeshColor = new Color(0f, 0f, 0f, 0f);
    [Tooltip("Set the duration of animation")]
    public float duration = 1.0f;
    [Tooltip("Set the delay duration of animation")]
    public float delayDuration = 1.0f;
    public Ease ease = Ease.Linear;

    public override void SetSkin(bool value, BuildingTransitionType type)
    {
        base.SetSkin(value, type);
        if (value)
        {
            currentColor = fromColor;
            currentMeshColor = fromMeshColor;
        }
        else
        {
            currentColor = fromColor;
            currentMeshColor = fromMeshColor;
        }

        OnColorChange();
        OnMeshColorChange();
        
        // Each tween always heads for the "to" colours after delayDuration. For value true it
        // starts at the "from" colours, so it fades visibly.
        var tweenColor = DG.Tweening.DOTween.To(() => currentColor, x => currentColor = x, toColor, duration);
        tweenColor.SetEase(ease).SetDelay(delayDuration).Play();

        var tweenMesh = DG.Tweening.DOTween.To(() => currentMeshColor, x => currentMeshColor = x, toMeshColor, duration);
        tweenMesh.SetEase(ease).SetDelay(delayDuration).Play();
        gameObject.SetActive(value);
    }

    /// <summary>
    /// true jumps to the "from" colours (dim sprites, visible overlay), false to the "to" colours
    /// (full colour, hidden overlay); no tween runs.
    /// </summary>
    public override void ForceSetSkin(bool value)
    {
        base.ForceSetSkin(value);
        if (value)
        {
            currentColor = fromColor;
            currentMeshColor = fromMeshColor;
        }
        else
        {
            currentColor = toColor;
            currentMeshColor = toMeshColor;            
        }

        OnColorChange();
        OnMeshColorChange();
        // The component's GameObject is shown only for the selected skin.
        gameObject.SetActive(value);
    }
    
    private void OnColorChange()
    {
        // Null entries in the renderer array are skipped.
        for (int i = 0, l = Renderers.Length; i < l; i++)
        {
            if (Renderers[i] != null)
                Renderers[i].color = currentColor;
        }
    }

    private void OnMeshColorChange()
    {

        for (int i = 0, l = Meshes.Length; i < l; i++)
        {
            GeneratedMesh generateMesh = Meshes[i];
            if (generateMesh != null)
            {
                generateMesh.color = currentMeshColor;
                
                
                // At alpha 0 the mesh object is switched off; any non-zero alpha turns it back on,
                // and activeSelf checks avoid redundant SetActive calls.
                if (currentMeshColor.a == 0)
                {
                    if (generateMesh.gameObject.activeSelf)
                    {
                        generateMesh.gameObject.SetActive(false);
                    }
                }
                else if (!generateMesh.gameObject.activeSelf)
                {
                    generateMesh.gameObject.SetActive(true);
                }
            }
        }
    }
}
