/*
 * Carries one win for display: which player, whether it is local, and the amount.
 */
namespace WelbeBex.Award
{
    public struct WinTipsParameter
    {
        public int playerID;
        public bool isLocal;
        public int winValue;
    }
}
