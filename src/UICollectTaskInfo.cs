/*
 * Shows one collect goal with its icon, optional task text and a counter. Each SetData overload
 * stores Count and sometimes Need, then writes the counter. RefreshData repeats the last numeric
 * form.
 */
using Match3Engine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UICollectTaskInfo : MonoBehaviour
{
    public int Id;
    public int Need;
    public int Count;

    public Image Icon;
    public Image CompleteIcon;

    public TMP_Text TaskText;
    public TMP_Text Counter;

    /// <summary>
    /// Only the string and count overload sets this flag, and nothing clears it, so RefreshData
    /// keeps showing a bare count after that.
    /// </summary>
    private bool _onlyCount;
    public void SetData(int count)
    {
        Count = count;
        Counter.text = count.ToString();
    }
	/// <summary>
	/// While the goal is unfinished, the counter shows what remains; for example, count 3 and need
	/// 10 show "7". When count equals need, the counter is hidden and the complete icon is shown.
	/// Id 1037 instead shows "0" and keeps its counter visible.
	/// </summary>
	public virtual void SetData(int count, int need)
    {
        Count = count;
        Need = need;
        if (Count != Need)
        {
            Counter.text = (need - count).ToString();
            if (SessionAssistant.main.IsFieldShown())
            {
                AudioAssistant.Shot("Goal_Object_Picked");
            }
        }
        else
        {
            if (Id != 1037)
            {
                Counter.text = $"{count}/{need}";
                if (CompleteIcon)
                {
                    CompleteIcon.gameObject.SetActive(true);
                    AudioAssistant.Shot("GoalDone");
                }

                Counter.gameObject.SetActive(false);
            }
            else
            {
                Counter.text = "0";
            }
        }
    }
    public void SetData(string task, int count)
    {
        Count = count;
        if (TaskText)
            TaskText.text = task;
        if (Counter)
            Counter.text = $"{count}";

        _onlyCount = true;
    }

    public void SetData(string task, int count, int need)
    {
        Count = count;
        Need = need;

        if (TaskText)
            TaskText.text = task;
        if (Counter)
            Counter.text = $"{count}/{need}";
    }

    public void RefreshData()
    {
        if (_onlyCount)
            SetData(Count);
        else
            SetData(Count, Need);
    }

    public void SetIcon(int id)
    {

        Icon.sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetTaskSettings().GetIconByID(id);
        Id = id;
    }

    /// <summary>
    /// GetComponentInChildren also checks this object itself. The method returns the world-space
    /// centre of the found rect, with z set to zero.
    /// </summary>
    public Vector3 GetPos()
    {
        var img = GetComponentInChildren<Image>();
        var rt = img != null ? img.GetComponent<RectTransform>() : GetComponent<RectTransform>();
        var pos = rt.TransformPoint(rt.rect.center);
        pos.z = 0f;
        return pos;
    }
}
