/*
 * Declares a contract for objects that handle their own stream I/O: Serialize writes to the given
 * stream, Deserialize reads from one.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace Bralefen.Serialization
{
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1302:InterfaceNamesMustBeginWithI", Justification = "跟 Serializable 保持一致")]
    public interface CustomizeSerializable
    {
        void Serialize(System.IO.Stream stream);
        void Deserialize(System.IO.Stream stream);
    } // CustomizeSerializable
} // Bralefen.Serialization
