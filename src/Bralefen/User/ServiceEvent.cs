/*
 * Wraps a service event kind, a service type and a byte buffer into an object that hands those
 * three values to the serializer. The parameterless constructor fills in ServiceEventType.Max and
 * ServiceType.NON with an empty buffer. The stream constructor takes a copy of the given stream's
 * bytes, so later writes to the caller's stream don't change this event.
 */
namespace Bralefen.User
{
    using Bralefen.Serialization;
    using Bralefen.Types;
    using System;
    using System.IO;

    public class ServiceEvent : Serializable
    {
        public ServiceEvent() : this(ServiceEventType.Max, ServiceType.NON)
        {

        }

        public ServiceEvent(ServiceEventType serviceEventType, ServiceType type)
        {
            this.serviceEventType = serviceEventType;
            this.type = type;
            // Starts with an empty buffer so that GetObjectData has a stream to add even when no
            // data was supplied.
            this.buffer = new MemoryStream();
        }

        public ServiceEvent(ServiceEventType serviceEventType, ServiceType type, MemoryStream stream)
        {
            this.serviceEventType = serviceEventType;
            this.type = type;
            // Copies the written length of the stream, regardless of its current position.
            this.buffer = new MemoryStream(stream.ToArray());
        }

        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue(() => serviceEventType);
            info.AddValue(() => type);
            info.AddValue(() => buffer);
        }

        public ServiceEventType serviceEventType { get; set; }

        protected ServiceType type { get; set; }

        protected MemoryStream buffer { get; set; }
    }
}
