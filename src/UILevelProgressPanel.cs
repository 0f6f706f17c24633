using System.Collections.Generic;
using TMPro;
using UnityEngine;




/// <summary>
/// Представляет собой API для настройки панели с информацией об уровне, которая
/// находится в верхней части игрового поля в match-3 и содержит основную информацию
/// об уровне и иконки-таски на сбор того или иного типа фишек.          
/// </summary>
public class UILevelProgressPanel : MonoBehaviour
{

    /// <summary>
    /// Порядковый номер уровня.
    /// </summary>
    public TMP_Text LevelNumLabel;

    /// <summary>
    /// Количество игрвых ходов.
    /// </summary>
    public TMP_Text MovesCountLabel;

    /// <summary>
    /// Время, оставшееся до конца уровня (в секундах).
    /// </summary>
    public TMP_Text TimeLeftLabel;

    /// <summary>
    /// Индикатор количества тасок.
    /// </summary>
    public GameObject AlertsGlow;

    /// <summary>
    /// Контейнер для сollect-slot'ов.
    /// </summary>
    public Transform CollectSlotsContainer;

    /// <summary>
    /// Шаблон сollect-slot'а.
    /// </summary>
    public GameObject CollectSlotTemplate;

    /// <summary>
    /// Созданные сollect-slot'ы, сгруппированные по типам фишек.
    /// </summary>
    Dictionary<int, UICollectTaskInfo> _slots = new Dictionary<int, UICollectTaskInfo>();

    /// <summary>
    /// Показать панель.
    /// </summary>
    public void Show()
    {
        if (!isActiveAndEnabled)
        {
            gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Скрыть панель.
    /// </summary>
    public void Hide()
    {
        if (isActiveAndEnabled)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Скрыть все таски.
    /// </summary>
    public void HideCollectSlots()
    {
        foreach(var pair in _slots)
        {
            pair.Value.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Установить порядковый номер уровня.
    /// </summary>
    public void SetLevelNum(int levelNum)
    {
        LevelNumLabel.text = levelNum.ToString();
    }

    /// <summary>
    /// Установить количество игрвых ходов.
    /// </summary>
    public void SetMovesCount(int count)
    {
        MovesCountLabel.text = count.ToString();
    }

    /// <summary>
    /// Установить время, оставшееся до конца уровня (в секундах).
    /// </summary>
    public void SetTimeLeft(float time)
    {
        // Negative times are clamped and shown as 00:00.
        TimeLeftLabel.text = ToTimerFormat(Mathf.Max(0, time));
    }

    /// <summary>
    /// Перевести значение в строковую форму mm:ss.
    /// </summary>
    string ToTimerFormat(float t)
    {
        string time = string.Empty;
        // 125.7 s gives minutes 2 and seconds 5, shown as 02:05; minutes are padded to two digits
        // but never cut, so 6000 s gives 100:00.
        int m = Mathf.FloorToInt(t / 60);
        int s = Mathf.FloorToInt(t - m * 60);

        time += m;
        if (time.Length < 2)
            time = "0" + time;

        time += ":";

        if (s.ToString().Length < 2)
            time += "0";

        time += s;

        return time;
    }

    /// <summary>
    /// Изменить режим статуса.
    /// </summary>
    public void SetTimeLimitMode(bool enabled)
    {
        // Moves and timer sit in separate parent objects, and exactly one of them is visible.
        MovesCountLabel.transform.parent.gameObject.SetActive(!enabled);
        TimeLeftLabel.transform.parent.gameObject.SetActive(enabled);
    }

    /// <summary>
    /// Удалить все таски.
    /// </summary>
    public void ResetAll()
    {
        foreach (var pair in _slots)
        {
            Destroy(pair.Value.gameObject);
        }

        _slots.Clear();
    }

    /// <summary>
    /// Добавить сollect-slot на панель.
    /// </summary>
    public UICollectTaskInfo AddSlot(int chipId)
    {
        GameObject slotObj = Instantiate(CollectSlotTemplate, CollectSlotsContainer, false);
        UICollectTaskInfo slot = slotObj.GetComponent<UICollectTaskInfo>();
        slot.SetIcon(chipId);
        // Dictionary.Add throws if a slot already exists for this chip id; call ResetAll first
        // when rebuilding.
        _slots.Add(chipId, slot);
        return slot;
    }

    /// <summary>
    /// Получить сlloect-slot по типу фишки.
    /// </summary>
    public UICollectTaskInfo GetSlot(int id)
    {
        UICollectTaskInfo info;
        // Returns null for unknown ids, so callers must check for it.
        if(_slots.Count > 0 && _slots.TryGetValue(id, out info))
        {
            return info;
        }

        return null;
    }
}
