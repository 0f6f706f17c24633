/*
 * On enable, the animator restarts its "Play" state, and the listed images can all get one
 * randomly chosen sprite. On disable, the animator is switched off.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMatch3Tooltip : MonoBehaviour
{
	private const string PLAY_ANIMATION = "Play";

	[Header("Animation")]
	[Tooltip("Should containt \"Play\" state")]
	public Animator animator;

	[Header("Random Sprite")]
	public bool randomSprite;
	public Sprite[] sprites;
	public Image[] images;

	private void OnEnable()
	{
		if (animator)
		{
			animator.enabled = true;
			animator.Play(PLAY_ANIMATION);
		}

		if (randomSprite)
		{
			// The int overload of Random.Range excludes its upper bound, so the index stays inside
			// the array.
			var sprite = sprites[Random.Range(0, sprites.Length)];
			for (int i = 0; i < images.Length; i++)
			{
				images[i].sprite = sprite;
			}
		}
	}

	private void OnDisable()
	{
		if (animator)
		{
			animator.enabled = false;
		}
	}
}
