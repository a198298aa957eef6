using System;
using Bralefen.Common;

/// <summary>
/// The one way between a game and its server. In local mode the game plays against a server in
/// the client: requests go to onServerCommand (that server's receiver) and its replies come back
/// through SendToClientCommand. Online, requests go out through ClientNetwork and the game client
/// hands the server's commands to SendToClientCommand. Either way onClientCommand is the game's
/// receiver.
/// </summary>
public class iG_cmdSender
{
    private static iG_cmdSender s_instance;

    public static iG_cmdSender Instance
    {
        get
        {
            if (s_instance == null)
                s_instance = new iG_cmdSender();
            return s_instance;
        }
    }

    public bool isLocalMode = false;

    public Action<Command> onServerCommand;
    public Action<Command> onClientCommand;

    public void SendToServerCommand(Command cmd)
    {
        if (isLocalMode)
        {
            if (onServerCommand != null)
                onServerCommand(cmd);
        }
        else if (ClientNetwork.IsInstanceExist())
        {
            ClientNetwork.Instance.SendCommand(cmd);
        }
    }

    public void SendToClientCommand(Command cmd)
    {
        if (onClientCommand != null)
            onClientCommand(cmd);
    }
}
