/*
 * Product source that treats cup points as a product. Granting count adds that many points to the
 * configured cup, which may promote ranks and open the cup popup. The balance is the cup's
 * lifetime total, and the UI is the prefab's UIBaseProduct.
 */
using Products;
using UnityEngine;

[CreateAssetMenu(menuName = "Products/Sources/TournamentCupSource")]
public class TournamentCupSource : ProductSource
{
    [SerializeField]
    private AssetBundleGameObject _prefab;

    [SerializeField]
    private string _cupId;

    public override void DoAction(int count)
    {
        MonoSingleton<GameController>.Instance.CupController.AddPoints(_cupId, count);
    }

    public override int GetProductBalance()
    {
        return MonoSingleton<GameController>.Instance.CupController.GetTotalPoints(_cupId);
    }

    public override UIBaseProduct GetUI()
    {
        var prefab = _prefab.GetSource();

        // Unity's object bool check: GetUI returns null when the prefab source is missing.
        if(prefab)
        {
            return prefab.GetComponent<UIBaseProduct>();
        }

        return null;
    }
}
