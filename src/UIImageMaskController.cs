/*
 * Copies mask settings from the inspector into an Image's material as shader properties, in edit
 * mode as well as play mode. ApplyParams does nothing unless isOn is set, and Awake calls it only
 * when ApplyOnAwake is true. Otherwise a caller must invoke it after changing fields.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UIImageMaskController : MonoBehaviour
{
    public Image mask;

    public bool isOn;

    [Space(5)]
    public Texture2D texture;
    public Vector2 position;
    public Vector2 size;
    public Vector2 pivot;
    public Vector2 scale;
    public Vector2 slice;
    public float opacity;
    public float additive;
    public bool flipXY;
    public bool mirrorX;
    public bool mirrorY;

    private Material originalMaterial;

    [Space(5)]
    public bool ApplyOnAwake;

    private void Awake()
    {
        if (ApplyOnAwake)
        {
            ApplyParams();
        }
    }

    public void ApplyParams()
    {
        if (isOn)
        {
            mask.material.SetTexture("_MainTex", texture);
            mask.material.SetFloat("_MaskCenterX", position.x);
            mask.material.SetFloat("_MaskCenterY", position.y);
            mask.material.SetFloat("_MaskSizeX", size.x);
            mask.material.SetFloat("_MaskSizeY", size.y);
            mask.material.SetFloat("_MaskPivotX", pivot.x);
            mask.material.SetFloat("_MaskPivotY", pivot.y);
            // Mirroring negates the scale, so a scale.x of 1.5 with mirrorX set sends -1.5.
            mask.material.SetFloat("_MaskScaleX", mirrorX ? -scale.x : scale.x);
            mask.material.SetFloat("_MaskScaleY", mirrorY ? -scale.y : scale.y);
            mask.material.SetFloat("_MaskOpacity", opacity);
            mask.material.SetFloat("_MaskAdditive", additive);
            // The shader receives flipXY as a float, 1 for true and 0 for false.
            mask.material.SetFloat("_FlipXY", flipXY ? 1 : 0);
            mask.material.SetFloat("_MaskSliceX", slice.x);
            mask.material.SetFloat("_MaskSliceY", slice.y);
        }
    }
}
