/*
 * Refreshes this object's area data from the game controller by key when the object is clicked,
 * then opens the animal-area window.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class AnimalArea : MonoBehaviour, IPointerClickHandler
{
    public string key;
    public AnimalAreaData data;

    public void OnPointerClick(PointerEventData eventData)
    {
        MonoSingleton<GameController>.Instance.AnimalAreaController.TryGetData(key, out data);
        UIAnimalAreaWindow areaWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIAnimalAreaWindow>("AnimalArea");
        // The window is given this component before opening, so it can read key and data.
        areaWindow.AnimalArea = this;
        areaWindow.OpenWindow();
    }
}
