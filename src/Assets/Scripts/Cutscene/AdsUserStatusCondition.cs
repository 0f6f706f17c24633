/*
 * Reports the condition met when the stored ads data field s equals isGreat, read fresh on each
 * GetState call.
 */
using Assets.Scripts.Core;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    public class AdsUserStatusCondition : ConditionNode
    {
	    public bool isGreat;
    
	    public override bool GetState()
	    {
		    return StorageController.Instance.data.adsData.s == isGreat;
	    }
    }
}
