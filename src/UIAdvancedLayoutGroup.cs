/*
 * Switching the object off and straight back on makes all of its components run OnDisable and
 * OnEnable again, which causes layout components to recalculate.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIAdvancedLayoutGroup : MonoBehaviour
{  
    public void RebuildLayout()
    {
        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }
}
