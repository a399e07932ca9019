/*
 * Steal-flow state shared between commands: ShowStealSelectionCommand writes SelectedIndex and
 * ShowStealResultCommand reads the response. Reset zeroes or nulls all three fields.
 */
using BoardKings.Steal.Communication;

namespace BoardKings.Steal.Context
{
    public class StealContext
    {
        public byte SelectedIndex { get; set; }
        public ServerResponseSteal ServerResponseSteal { get; set; }
        public int StealId { get; set; }

        public void Reset()
        {
            SelectedIndex        = 0;
            ServerResponseSteal  = null;
            StealId = 0;
        }
    }
}
