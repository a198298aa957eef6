/*
 * Handles commands for the base connection in two directions. Each received command goes to
 * whoever subscribed to OnCommandEvent. Outgoing commands are wrapped in a redirect envelope
 * addressed to a game slot or a service. The four public send methods differ only in the command
 * type byte (redirect or pass) and the kind of target. Each pair goes through a private helper
 * that builds the envelope with RedirectCommand.OutputRedirectCommand and passes it to the
 * inherited SendCommand.
 */
namespace Bralefen.User.Transceiver
{
    using Bralefen.Common;
    using Bralefen.Types;
    using Ishtar;
    using Types;

    internal sealed class BaseTransceiver : Transceiver
    {
        public BaseTransceiver() { }

        public event CommandHandler OnCommandEvent;

        public override void OnCommand(Command command)
        {
            Assert.IsNotNull(() => OnCommandEvent);

            // With no subscriber the received command is dropped here instead of invoking a null
            // delegate.
            if (OnCommandEvent != null)
            {
                OnCommandEvent(command);
            }

            return;
        }

        /// <summary>
        /// Always reports the fixed value 4, whatever the state of the connection.
        /// </summary>
        public uint networkQuality
        {
            get
            {
                return 4;
            }
        }

        public void SendCommandToGame(uint gameIndex, Command command)
        {
            SendRedirectOrPassCommandToGame(UserToBaseCommandType.REDIRECT_TO_GAME, gameIndex, command);
            return;
        }

        public void SendPassCommandToGame(uint gameIndex, Command command)
        {
            SendRedirectOrPassCommandToGame(UserToBaseCommandType.PASS_TO_GAME, gameIndex, command);
            return;
        }

        private void SendRedirectOrPassCommandToGame(UserToBaseCommandType commandType, uint gameIndex, Command command)
        {
            // Valid game indices run from 0 to 63; gameIndex is unsigned, so only the upper bound
            // can fail.
            Assert.IsTrue(() => (0 <= gameIndex) && (63 >= gameIndex));

            Command gameCommand = RedirectCommand.OutputRedirectCommand((byte)commandType, gameIndex, command);

            SendCommand(gameCommand);

            return;
        }

        public void SendCommandToService(ServiceType serviceType, Command command)
        {
            SendRedirectOrPassCommandToService(UserToBaseCommandType.REDIRECT_TO_SERVICE, serviceType, command);
            return;
        }

        public void SendPassCommandToService(ServiceType serviceType, Command command)
        {
            SendRedirectOrPassCommandToService(UserToBaseCommandType.PASS_TO_SERVICE, serviceType, command);
            return;
        }

        private void SendRedirectOrPassCommandToService(UserToBaseCommandType commandType, ServiceType serviceType, Command command)
        {
            Assert.IsTrue(() => ServiceType.MAX != serviceType);

            // The service type is narrowed to a byte and then carried in the envelope's uint index
            // field, the same slot a game index uses; only the command type byte tells the two
            // apart.
            Command serviceCommand = RedirectCommand.OutputRedirectCommand((byte)commandType, (byte)serviceType, command);

            SendCommand(serviceCommand);

            return;
        }
        public delegate void CommandHandler(Command command);
    }
}
