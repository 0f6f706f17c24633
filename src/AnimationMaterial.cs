/*
 * Pushes one float into a named shader property on the assigned material every frame. Outside play
 * mode it also does this on inspector edits, so the value can be previewed in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimationMaterial : MonoBehaviour
{
    public float value;
    public string _paramName;
    public Material material;

    [Space]
    public Renderer _targetSpriteRenderer;
    public Graphic _targetImage;

    Material _material;
    public Material Target
    {
        get { return material; }
    }

    void Start ()
    {
	}
	
	void Update () {
        Target.SetFloat(_paramName, value);
	}

    void OnValidate()
    {
        if (!Application.isPlaying)
        {
            Target.SetFloat(_paramName, value);
        }
    }
}
