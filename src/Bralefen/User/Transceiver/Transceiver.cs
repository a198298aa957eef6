/*
 * Two threads share each connection. Connect starts a background thread that runs Run. Run opens
 * the socket, writes the access request and any commands queued meanwhile, then reads frames into
 * a concurrent queue. MainProcess empties that queue on the caller's thread. Failures on the
 * socket thread only set m_closeReason and m_closed, and MainProcess later turns them into a state
 * change. m_sendLock orders every write and the hand-over of the stream between the two threads.
 */
namespace Bralefen.User.Transceiver
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.IO;
    using System.Net.Sockets;
    using System.Threading;
    using Bralefen.Common;
    using Bralefen.Types;
    using Ishtar;
    using LanvaNix.Network;
    using LanvaNix.Protocols;

    /// <summary>
    /// One TCP connection to a login or base server, carrying commands framed by
    /// Command.WriteFrame (type, UInt16 length, content). A thread connects and receives;
    /// MainProcess, on the caller's thread, handles what has arrived. Right after connecting the
    /// client sends ACCESS_REQUEST with a LoginPermissionData (protocol version, user name,
    /// password, check key); the server answers ACCESS_RESULT with a LoginPermissionData
    /// (permission GRANTED or DENIED, the check key of this connection) and an AccessDenyReason.
    /// Other commands are handed to OnCommand only after access was granted.
    /// </summary>
    internal abstract class Transceiver
    {
        /// <summary>
        /// No assignment returns state to INITIAL, so DENIED, FAILED and DISCONNECTED are final and
        /// each instance connects once.
        /// </summary>
        public enum State
        {
            INITIAL,
            CONNECTING,
            CONNECTED,
            DENIED,
            FAILED,
            DISCONNECTED,
        }

        /// <summary>
        /// The connection's own commands, below Protocol.BRALEFEN_PROTOCOL_BEGIN.
        /// </summary>
        public enum AccessCommandType : byte
        {
            ACCESS_REQUEST,
            ACCESS_RESULT,
        }

        /// <summary>
        /// Guards m_client, m_stream, m_pending and m_disconnecting, which both the socket thread
        /// and callers touch.
        /// </summary>
        private readonly object m_sendLock = new object();
        private readonly ConcurrentQueue<Command> m_received = new ConcurrentQueue<Command>();
        /// <summary>
        /// Holds commands sent before the stream exists. Run writes them in their sending order,
        /// after ACCESS_REQUEST.
        /// </summary>
        private readonly List<Command> m_pending = new List<Command>();
        private TcpClient m_client;
        private Stream m_stream;
        private volatile bool m_closed;
        private volatile string m_closeReason;
        /// <summary>
        /// Once set it is never cleared. Pending commands are no longer collected, and Run closes a
        /// socket that finishes opening afterwards.
        /// </summary>
        private bool m_disconnecting;

        public State state { get; private set; }

        /// <summary>
        /// Given by the server with the access; the base connection presents the login's key.
        /// </summary>
        public uint checkKey { get; private set; }

        public AccessDenyReason accessDenyReason { get; private set; }

        public bool IsConnected()
        {
            return State.CONNECTED == state;
        }

        public virtual void Connect(ConnectParameters connectParameter)
        {
            // The assert lets Connect run only once per instance, because state never goes back to
            // INITIAL.
            Assert.IsTrue(() => State.INITIAL == state);
            state = State.CONNECTING;
            Command request = AccessRequest(connectParameter);
            // A background thread does not keep the process alive while it blocks on connect or
            // read.
            Thread thread = new Thread(() => Run(connectParameter, request));
            thread.IsBackground = true;
            thread.Name = GetType().Name;
            thread.Start();
        }

        public void Disconnect()
        {
            lock (m_sendLock)
            {
                m_disconnecting = true;
                // With m_stream null, later SendCommand calls only warn and drop their commands.
                m_stream = null;
                if (null != m_client)
                {
                    m_client.Close();
                    m_client = null;
                }
            }
            // Only active states become DISCONNECTED. DENIED and FAILED are set before their
            // callers invoke Disconnect, so they are kept.
            if (State.CONNECTING == state || State.CONNECTED == state)
            {
                state = State.DISCONNECTED;
            }
        }

        /// <summary>
        /// Commands sent while the socket is still opening go out right after the access request.
        /// </summary>
        public void SendCommand(Command command)
        {
            lock (m_sendLock)
            {
                // The stream is null both before Run publishes it and after Disconnect.
                if (null == m_stream)
                {
                    if (State.CONNECTING == state && !m_disconnecting)
                    {
                        m_pending.Add(command);
                    }
                    else
                    {
                        Tracer.WriteWarn(string.Format("{0} is not connected, command {1} dropped", GetType().Name, command.type));
                    }
                    return;
                }
                try
                {
                    // Writing under the lock keeps frames from different threads from
                    // interleaving.
                    Command.WriteFrame(m_stream, command);
                }
                catch (Exception e)
                {
                    // No state change happens here; the next MainProcess call reports the reason
                    // and moves to DISCONNECTED.
                    m_closeReason = string.Format("{0} send failed: {1}", GetType().Name, e.Message);
                    m_closed = true;
                }
            }
        }

        /// <summary>
        /// Handles the commands received since the last call, then notices a closed connection.
        /// </summary>
        public void MainProcess()
        {
            // The flag is read before draining. Run enqueues its last frames before it sets
            // m_closed, so those frames are handled first. A close flagged during the drain waits
            // for the next call.
            bool closed = m_closed;
            Command command;
            // The loop stops as soon as state leaves CONNECTING/CONNECTED, for example after a
            // denied access. The remaining commands stay queued unhandled.
            while ((State.CONNECTING == state || State.CONNECTED == state) && m_received.TryDequeue(out command))
            {
                if (State.CONNECTING == state)
                {
                    if ((byte)AccessCommandType.ACCESS_RESULT == command.type)
                    {
                        OnAccessResult(command);
                    }
                    // While connecting, any command other than ACCESS_RESULT is discarded.
                    continue;
                }
                OnCommand(command);
            }
            if (closed && (State.CONNECTING == state || State.CONNECTED == state))
            {
                if (null != m_closeReason)
                {
                    Tracer.WriteWarn(m_closeReason);
                }
                // A close before access was answered counts as FAILED. After access it counts as
                // DISCONNECTED. Disconnect then leaves this state as it is.
                state = State.CONNECTING == state ? State.FAILED : State.DISCONNECTED;
                Disconnect();
            }
        }

        public abstract void OnCommand(Command command);

        private void OnAccessResult(Command command)
        {
            LoginPermissionData permission = command.ReadObject<LoginPermissionData>();
            AccessDenyReason reason = command.ReadObject<AccessDenyReason>();
            // Any permission other than GRANTED is treated as a denial. checkKey is set only on
            // grant, and accessDenyReason only on denial.
            if ((byte)PERMISSION_TYPE.GRANTED == permission.permission)
            {
                checkKey = permission.checkkey;
                state = State.CONNECTED;
                return;
            }
            accessDenyReason = reason;
            state = State.DENIED;
            Disconnect();
        }

        private static Command AccessRequest(ConnectParameters connectParameter)
        {
            LoginPermissionData data = new LoginPermissionData();
            data.userName = connectParameter.userName ?? string.Empty;
            data.password = connectParameter.password ?? string.Empty;
            data.checkkey = connectParameter.checkKey;
            // The user client type is sent as a byte in clientId.
            data.clientId = (byte)connectParameter.userClientKey.userClientType;
            data.permission = (byte)PERMISSION_TYPE.NONE;
            return new Command((byte)AccessCommandType.ACCESS_REQUEST, data);
        }

        private void Run(ConnectParameters connectParameter, Command request)
        {
            TcpClient client = new TcpClient();
            Stream stream;
            try
            {
                client.Connect(connectParameter.ipEndpoint);
                client.NoDelay = true;
                stream = client.GetStream();
                // Holding the lock during the flush means no SendCommand slips in between. A
                // queued command can't be written after a newer one, or before ACCESS_REQUEST.
                lock (m_sendLock)
                {
                    // Disconnect already ran, which set state to DISCONNECTED. Returning without
                    // m_closed leaves MainProcess nothing more to do.
                    if (m_disconnecting)
                    {
                        client.Close();
                        return;
                    }
                    Command.WriteFrame(stream, request);
                    foreach (Command pending in m_pending)
                    {
                        Command.WriteFrame(stream, pending);
                    }
                    m_pending.Clear();
                    m_client = client;
                    m_stream = stream;
                }
            }
            catch (Exception e)
            {
                // A failed connect sets m_closed while state is still CONNECTING, which
                // MainProcess turns into FAILED.
                m_closeReason = string.Format("{0} can not connect to {1}: {2}", GetType().Name, connectParameter.ipEndpoint, e.Message);
                client.Close();
                m_closed = true;
                return;
            }
            try
            {
                Command command;
                // A null frame ends the loop as a normal close. An exception also records its
                // message as the reason.
                while (null != (command = Command.ReadFrame(stream)))
                {
                    m_received.Enqueue(command);
                }
            }
            catch (Exception e)
            {
                m_closeReason = string.Format("{0} receive ended: {1}", GetType().Name, e.Message);
            }
            // The flag is set in both cases, and only after the last Enqueue.
            m_closed = true;
        }
    }
}
