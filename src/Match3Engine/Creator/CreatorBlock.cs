/*
 * Editor-side block item that finds the Block component on its own object on first access and
 * keeps it for later calls.
 */
using Match3Engine;
using Match3Engine.Creator;



namespace Match3Engine.Creator
{
    public class CreatorBlock : CreatorItem
    {
        private Block m_Block;

        public Block Block
        {
            get
            {
                // A failed lookup leaves the field null, so the search repeats on the next access.
                if (m_Block == null)
                {
                    m_Block = GetComponent<Block>();
                }

                return m_Block;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

       
    }
}
