/*
 * Handler given each received server protocol code together with its game data.
 */
using WelbeBex.Data;

namespace WelbeBex.Network
{
    public delegate void CmdReceivedCallback(ENUM_S2C_PROTOCOL protocol, IGameData data);
}
