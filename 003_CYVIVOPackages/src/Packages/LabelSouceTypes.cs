/*
 * Enumerates label source kinds; ASN, value 0, is the only member.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.Packages
{
    /// <summary>
    /// 包装关系（标签）的来源类型
    /// </summary>
    public enum LabelSouceTypes
    {
        [Label("ASN")]
        ASN = 0,
    }
}
