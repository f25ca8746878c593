/*
 * Defines WMS enums for batch code formats, field input modes, combine or disassemble scheme
 * types, and document status. Unlabelled members are aliases that share a labelled member's value.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS
{
    /// <summary>
    /// 批次编码类型
    /// </summary>
    public enum BatchCodeType
    {
        /// <summary>
        /// The first three labels spell out the generated code layout. ProductBatch (3) is labelled
        /// only as production batch.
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
        /// <summary>
        /// Every alias on this line is Must (0), which is also default(InputType).
        /// </summary>
        Required = Must, NonNull = Must, ScanMust = Must, Mandatory = Must, Valid = Must, IsInput = Must, MANUALINPUT = Must,
        [Label("只读")]
        ReadOnly = 1,
        Immutable = ReadOnly, DisplayText = ReadOnly, Lock = ReadOnly,
        [Label("可选")]
        Optional = 2,
        NotRequired = Optional, Feasible = Optional, 双输入 = Optional, FromScanData = Optional, Input = Optional,
        [Label("禁用")]
        Disable = 3,
        Disabled = Disable, NotEnabled = Disable, Close = Disable, Hide = Disable, Hidden = Disable, NotShow = Disable, Disallow = Disable, None = Disable,
        /// <summary>
        /// IQC, Auto and System (4 to 6) have no aliases.
        /// </summary>
        [Label("IQC录入")]
        IQC = 4,
        [Label("自动")]
        Auto = 5,
        [Label("系统")]
        System = 6,
    }

    /// <summary>
    /// 方案类型
    /// </summary>
    public enum SchemeType
    {
        /// <summary>
        /// Numbering starts at 1, so default(SchemeType) is 0 and matches neither Combination nor
        /// Disassembly.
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
        /// Created (0) is the default. Execute (4) and Interrupt (5) are numbered after Finished
        /// (2) and Cancel (3), and only Created, Sended, Finished and Execute have aliases.
        /// </summary>
        [Label("创建")]
        Created = 0,
        Create = Created, 未下发指令 = Created, Instructions_Undispatched = Created,
        [Label("下发")]
        Sended = 1,
        Send = Sended, Sends = Sended, Instructions_Dispatch = Sended, Distribute = Sended, Issue = Sended,
        [Label("完成")]
        Finished = 2,
        Finish = Finished, Done = Finished,
        [Label("取消")]
        Cancel = 3,
        [Label("执行中")]
        Execute = 4,
        执行中 = Execute,
        [Label("中断")]
        Interrupt = 5,
    }
}
