/*
 * A SpriteListResource with no additions, created from the Match3/Builder asset menu.
 */
using UnityEngine;

namespace Match3Engine.Builder.Resource
{
    [CreateAssetMenu(menuName = "Match3/Builder/DragonRocketResource")]
    public class DragonRocketResource : SpriteListResource
    {
     
    }
}
