/*
 * Declares goods types as data-only subclasses of an empty Goods base; each carries only public
 * counts, such as extra moves, added time, booster amounts or returned lizards.
 */
namespace Match3Engine
{
    
    public class Goods
    {

    }

    public class ExtraMoves : Goods
    {
        public int Count;
    }

    public class ExtraTime : Goods
    {
        public int Count;
    }

    public class ExtraBundle : Goods
    {
        public int MovesCount;
        public float TimeAdd;
        public int BombsCount;
        public int DynamiteCount;
        public int WarheadsCount;
        public int LightningCount;
        public int HammerCount;
    }

    public class ReturnLizards : Goods
    {
        public int Count;
    }
}
