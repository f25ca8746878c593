/*
 * Enum naming inventory document categories; ASN is its only member.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.Core.CODE
{
    /// <summary>
    /// 库存交易的单据类别名称（按名称写入交易采集数据）
    /// </summary>
    public enum InventoryCodeName
    {
        [Label("ASN")]
        ASN = 0,
    }
}
