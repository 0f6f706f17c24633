namespace Match3Engine.Explosions
{
    /// <summary>
    /// The blast of two bombs swapped into each other: a map explosion over the combined shape of
    /// both bombs that remembers the two radii it was mixed from (scores, tasks and tracking count
    /// mixes by their radii).
    /// </summary>
    public class MixExplosion : MapExplosion
    {
        private readonly ExplosionRadius _radius;

        public MixExplosion(int[,] explosionMap, int[,] impulseMap, Core.Ability.Interact.Explosion explosionType, int radiusA, int radiusB)
            : base(explosionMap, impulseMap, explosionType)
        {
            _radius = new ExplosionRadius { radiusA = radiusA, radiusB = radiusB };
        }

        public ExplosionRadius GetExplosionRadius()
        {
            return _radius;
        }
    }
}
