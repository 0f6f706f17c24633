/*
 * Component whose Start and Update methods are empty, so it adds no behavior.
 */
using UnityEngine;

public class UISeamlessAnimalStartPopup : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
