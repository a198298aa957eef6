using System;
using System.Diagnostics.CodeAnalysis;

namespace Bralefen.Serialization
{
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1302:InterfaceNamesMustBeginWithI", Justification = "跟 Serializable 保持一致")]
    public interface GtSerializable
    {
        // ISSUE: 不知為何，用 Serializable 就直接 crash，不枚舉內部資料。
        //        使用 interface 繞過繼承者必須擁有 Serializable 才能被作用的問題。
        void GetObjectData(SerializationInfo info);
    }
}
