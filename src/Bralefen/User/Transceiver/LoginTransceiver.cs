/*
 * Runs the client side of a transfer handshake with the login server. RequestTransfer sends the
 * game name and moves the state from INITIAL to REQUESTING. OnCommand dispatches the server's
 * replies to handlers that move the state on to REJECTED or PERMITTED, and later to CANCELED or
 * COMPLETE. On a permit it fills the base-server connect parameters with the reply's address and
 * port plus the checkKey. Callers read these through baseConnectParameters once
 * isTransferPermitted is true. Each handler asserts the state it expects, so replies must arrive
 * in that order.
 */
namespace Bralefen.User.Transceiver
{
    using Bralefen.Common;
    using Bralefen.Protocols;
    using Bralefen.Types;
    using Ishtar;
    using System.Net;
    using Types;

    internal sealed class LoginTransceiver : Transceiver
    {
        /// <summary>
        /// Nothing in this class sets the state back to INITIAL, so the assert in RequestTransfer
        /// allows only one request per instance.
        /// </summary>
        private enum TransferState
        {
            INITIAL,
            REQUESTING,
            REJECTED,
            PERMITTED,
            CANCELED,
            COMPLETE
        }

        private TransferState m_transferState;

        /// <summary>
        /// Starts as a fresh object, but Connect replaces it with the caller's own parameters, so
        /// the permit handler later writes the base endpoint into that same object.
        /// </summary>
        private ConnectParameters m_baseConnectParams = new ConnectParameters();

        public LoginTransceiver() { }

        public bool isTransferPermitted
        {
            get
            {
                return TransferState.PERMITTED == m_transferState;
            }
        }

        public bool isTransferRejected
        {
            get
            {
                return TransferState.REJECTED == m_transferState;
            }
        }

        public bool isTransferCanceled
        {
            get
            {
                return TransferState.CANCELED == m_transferState;
            }
        }

        public bool isTransferComplete
        {
            get
            {
                return TransferState.COMPLETE == m_transferState;
            }
        }

        public ConnectParameters baseConnectParameters
        {
            get
            {
                return m_baseConnectParams;
            }
        }

        public void RequestTransfer(string gameName)
        {
            Assert.IsTrue(() => TransferState.INITIAL == m_transferState);

            RequestTransferContent content = new RequestTransferContent(uint.MaxValue, gameName);

            Command command = new Command((byte)UserToLoginCommandType.REQUEST_TRANSFER);

            command.WriteObject(content);

            SendCommand(command);

            // The state changes only after SendCommand returns, so a send that throws leaves it at
            // INITIAL.
            m_transferState = TransferState.REQUESTING;

            return;
        }

        public override void Connect(ConnectParameters connectParameter)
        {
            base.Connect(connectParameter);

            m_baseConnectParams = connectParameter;

            return;
        }

        public override void OnCommand(Command command)
        {
            // The command type byte is cast to the login-to-user enum; any value other than the
            // three handled ones is logged as an error and leaves the state unchanged.
            switch ((LoginToUserCommandType)command.type)
            {
                case LoginToUserCommandType.PERMIT_TRANSFER:
                    {
                        PermitTransferContent permitContent = command.ReadObject<PermitTransferContent>();

                        OnReceivePermitTransfer(permitContent);
                    }
                    break;

                case LoginToUserCommandType.TRANSFER_TIME_OUT:
                    {
                        OnReceiveTransferTimeout();
                    }
                    break;

                case LoginToUserCommandType.COMPLETE_TRANSFER:
                    {
                        OnReceiveCompleteTransfer();
                    }
                    break;

                default:
                    Tracer.WriteError(string.Format("Unknown command: {0}", command.type));
                    break;
            }

            return;
        }

        private void OnReceivePermitTransfer(PermitTransferContent permitContent)
        {
            Assert.IsTrue(() => TransferState.REQUESTING == m_transferState);

            // Any nonzero result byte means rejection; the address is parsed only on a zero
            // result.
            if (0 != (byte)permitContent.result)
            {
                Tracer.WriteWarn(string.Format("Transfer rejected. Result: {0}", permitContent.result));

                m_transferState = TransferState.REJECTED;

                return;
            }

            // IPAddress.Parse throws on a malformed address string, which would leave the state at
            // REQUESTING.
            m_baseConnectParams.ipEndpoint = new IPEndPoint(IPAddress.Parse(permitContent.baseAddress), (int)permitContent.basePort);
            // checkKey here is the value inherited from Transceiver, not a field of the permit
            // reply.
            m_baseConnectParams.checkKey   = checkKey;
            m_transferState = TransferState.PERMITTED;

            return;
        }

        private void OnReceiveTransferTimeout()
        {
            // A timeout is expected only after a permit, and it ends the transfer as CANCELED
            // rather than REJECTED.
            Assert.IsTrue(() => TransferState.PERMITTED == m_transferState);

            m_transferState = TransferState.CANCELED;

            return;
        }

        private void OnReceiveCompleteTransfer()
        {
            Assert.IsTrue(() => TransferState.PERMITTED == m_transferState);

            m_transferState = TransferState.COMPLETE;

            return;
        }
    }
}
