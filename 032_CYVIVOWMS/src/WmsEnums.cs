using CYVIVO.ObjectModel;

namespace CYVIVO.WMS
{
    /// <summary>
    /// 批次编码类型
    /// </summary>
    public enum BatchCodeType
    {
        /// <summary>
        /// Members carry explicit values. Add new members with new numbers instead of renumbering
        /// existing ones.
        /// </summary>
        [Label("Lot+6位年月日+3位流水")]
        NormalRule = 0,
        [Label("Lot+供应商编码+6位年月日+2位流水")]
        SupplierRule = 1,
        [Label("Lot+物料编码+6位年月日+2位流水")]
        ItemRule = 2,
        [Label("生产批次")]
        ProductBatch = 3,
    }

    /// <summary>
    /// 输入类型
    /// </summary>
    public enum InputType
    {
        [Label("必输")]
        Must = 0,
        [Label("只读")]
        ReadOnly = 1,
        [Label("可选")]
        Optional = 2,
        [Label("禁用")]
        Disable = 3,
    }

    /// <summary>
    /// 方案类型
    /// </summary>
    public enum SchemeType
    {
        /// <summary>
        /// SchemeType starts at 1, so default(SchemeType), which is 0, is not a named member.
        /// </summary>
        [Label("组合")]
        Combination = 1,
        [Label("拆解")]
        Disassembly = 2,
    }

    /// <summary>
    /// 单据状态
    /// </summary>
    public enum WMSStatus
    {
        /// <summary>
        /// Created is 0, so an unset WMSStatus reads as Created.
        /// </summary>
        [Label("创建")]
        Created = 0,
        [Label("下发")]
        Sended = 1,
        [Label("完成")]
        Finished = 2,
        [Label("取消")]
        Cancel = 3,
    }
}
