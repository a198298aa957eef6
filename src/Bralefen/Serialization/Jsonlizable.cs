/*
 * Declares a single-method contract: an implementing type reports its data by filling the
 * JsonlizationInfo object passed to GetObjectData.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Bralefen.Serialization;

namespace Bralefen.Serialization
{
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1302:InterfaceNamesMustBeginWithI", Justification = "跟 Serializable 保持一致")]
    public interface Jsonlizable
    {
        void GetObjectData(JsonlizationInfo info); // 只傳入 FieldList 資訊，省略基本型態容器
    } // Jsonlizable
} // namespace Bralefen.Serialization
