/*
 * Declares an empty MonoBehaviour component that has no fields or behavior of its own.
 */
using UnityEngine;
using DG.Tweening;
using Match3Engine;

public class FUEObjectFinder : MonoBehaviour
{
}
