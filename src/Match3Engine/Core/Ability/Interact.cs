/*
 * Event payloads passed down the ability stack: the kind of explosion with its isOnce flag, and
 * whether a match should notify.
 */
namespace Match3Engine.Core.Ability
{
	public static class Interact
	{
		public enum Explosion {
			Fire,
			Physical,
			FireRocket
		}

		public struct ExplosionInfo {
			public Explosion type;
            /// <summary>
            /// WaterNomadChip reacts to an isOnce explosion only once per move value.
            /// </summary>
            public bool isOnce;

			public ExplosionInfo ( Explosion _type ) {
				type = _type;
                isOnce = false;
			}

            public ExplosionInfo(Explosion _type, bool _isOne)
            {
                type = _type;
                isOnce = _isOne;
            }
        }

		public struct MatchInfo {
			public bool notify;

			public MatchInfo ( bool _notify ) {
				notify = _notify;
			}
		}
	}
}
