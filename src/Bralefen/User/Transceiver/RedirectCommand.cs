/*
 * Builds and parses redirect envelopes. OutputRedirectCommand serializes a RedirectContent, which
 * holds a target index and an inner command, into a new command of the given type.
 * InputRedirectCommand turns such a payload back into a RedirectContent from raw bytes.
 * RedirectContent serializes the index first, then the wrapped command.
 */
namespace Bralefen.User.Transceiver
{
    using Bralefen.Common;
    using Bralefen.Serialization;
    using System;
    using System.IO;

    internal static class RedirectCommand
    {
        public static Command OutputRedirectCommand(byte type, uint someIndex, Command command)
        {
            RedirectContent content = new RedirectContent(someIndex, command);

            Command redirectCommand = new Command(type);

            redirectCommand.WriteObject(content);

            return redirectCommand;
        }

        public static RedirectContent InputRedirectCommand(byte[] content)
        {
            MemoryStream serialized = new MemoryStream(content);

            RedirectContent redirectContent = new RedirectContent();

            // Deserialize takes the instance by ref and starts from the default constructor's
            // values: index 0 and an empty Command.
            Serializer.Deserialize<RedirectContent>(serialized, ref redirectContent);

            return redirectContent;
        }
    }

    internal sealed class RedirectContent : Serializable
    {
        private uint m_someIndex;

        private Command m_packageCommand;

        public RedirectContent()
        {
            m_someIndex     = 0;
            m_packageCommand = new Command();
        }

        public RedirectContent(uint index, Command command)
        {
            m_someIndex     = index;
            m_packageCommand = command;
        }

        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue(() => m_someIndex);
            info.AddValue(() => m_packageCommand);
        }

        public uint someIndex
        {
            get
            {
                return m_someIndex;
            }
        }

        public Command packageCommand
        {
            get
            {
                return m_packageCommand;
            }
        }
    }
}
