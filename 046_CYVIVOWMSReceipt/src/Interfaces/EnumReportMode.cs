using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    /// <summary>
    /// 收货上传 ERP 的单据对应方式
    /// </summary>
    public enum EnumReportMode
    {
        /// <summary>一对一：按单据逐行上传</summary>
        [Label("一对一")]
        One2One = 0,

        /// <summary>一对多</summary>
        [Label("一对多")]
        One2Many = 1,

        /// <summary>多对一：汇总上传</summary>
        [Label("多对一")]
        Many2One = 2,
    }
}
