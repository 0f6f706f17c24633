/*
 * UIQuestElement variant that also implements IPoolableObject, adding no members.
 */
using UnityEngine;

public class UIQuestAnimalElement : UIQuestElement, IPoolableObject
{
}
