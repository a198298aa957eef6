/*
 * Holds a treasure grid count that starts at the default of 5 and is clamped to the range 5 to 10
 * whenever it is assigned.
 */
using Bralefen.User.HandPai;
using Ishtar;

namespace Bralefen.User.TreasureChest
{
    public class MaxGrid
    {
        //default grid amount for treasure box is 5
        private const uint                  DEFAULT_GRID_AMOUNT = 5;
        //max grid amount is 10
        private const uint                  MAX_GRID_AMOUNT = 10;
        //treasure grid amount, default 5
        private uint                        m_amount = DEFAULT_GRID_AMOUNT;

        public MaxGrid()
        {
        }

        public uint amount
        {
            get { return m_amount; }
            set { m_amount = value;
                // Out-of-range values are clamped, not rejected: setting 3 stores 5, setting 12
                // stores 10, and 7 is kept as it is.
                if(m_amount < DEFAULT_GRID_AMOUNT)
                {
                    m_amount = DEFAULT_GRID_AMOUNT;
                }
                else if (m_amount > MAX_GRID_AMOUNT)
                {
                    m_amount = MAX_GRID_AMOUNT;
                }
            }
        }
    }

}
