/*
 * Packs layer numbers into one int bit set. GetMask sets bit n for each layer n below 32, so
 * layers 0 and 3 give 9. HasLayer tests a single bit.
 */
namespace Match3Engine
{
    public class Mask
    {
        private int _mask;

        public Mask(params int[] layers)
        {
            _mask = GetMask(layers);
        }

        public bool HasLayer(int layer)
        {
            return (_mask & 1 << layer) != 0;
        }

        public static int GetMask(params int[] layers)
        {
            int mask = 0;
            for (int i = 0; i < layers.Length; i++)
            {
                if (layers[i] < 32)
                {
                    mask |= 1 << layers[i];
                }
            }
            return mask;
        }
    }
}
