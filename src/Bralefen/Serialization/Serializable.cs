using System;
using System.Diagnostics.CodeAnalysis;

namespace Bralefen.Serialization
{
    /// <summary>
    /// The other serialization interfaces copy this unprefixed name, so renaming it breaks their
    /// consistency.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1302:InterfaceNamesMustBeginWithI", Justification = "加 I 會跟 .Net 的 ISerializable 重名")]
    public interface Serializable
    {
        // ISSUE: 不知為何，用 Serializable 就直接 crash，不枚舉內部資料。
        //        使用 interface 繞過繼承者必須擁有 Serializable 才能被作用的問題。
        void GetObjectData(SerializationInfo info);
    } // interface Serializable
} // namespace Bralefen.Serialization
