/*
 * Lists the batch fields that a storage area can require to match. StorageAreaWcs keeps up to four
 * of them as nullable LotRequire slots. The value is 0 for the batch itself and 1 to 12 for the
 * batch attributes.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 批次要求：同一巷道的深浅库位放货时要一致的批次项
    /// </summary>
    public enum LotType
    {
        [Label("批次")]
        批次 = 0,
        [Label("批属性1")]
        批属性1 = 1,
        [Label("批属性2")]
        批属性2 = 2,
        [Label("批属性3")]
        批属性3 = 3,
        [Label("批属性4")]
        批属性4 = 4,
        [Label("批属性5")]
        批属性5 = 5,
        [Label("批属性6")]
        批属性6 = 6,
        [Label("批属性7")]
        批属性7 = 7,
        [Label("批属性8")]
        批属性8 = 8,
        [Label("批属性9")]
        批属性9 = 9,
        [Label("批属性10")]
        批属性10 = 10,
        [Label("批属性11")]
        批属性11 = 11,
        [Label("批属性12")]
        批属性12 = 12,
    }
}
