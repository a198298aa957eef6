/*
 * Says whether to reconnect and after what delay. By default there is no reconnect and a zero
 * delay.
 */
namespace Bralefen.Types
{
    public class ReconnectParameters
    {
        public ReconnectParameters()
        {
            wantReconnect = false;
            delay = 0;
        }

        public bool wantReconnect { get; set; }

        public uint delay { get; set; }
    }
}
