using CYVIVO.ObjectModel;

namespace CYVIVO.IQC.IqcBills
{
    /// <summary>
    /// How an item is inspected. Only the first value has a fixed number; the rest count up from
    /// it, so inserting a value in the middle renumbers the stored values after it.
    /// </summary>
    public enum InspectionCharacteristics
    {
        /// <summary>
        /// 常规检
        /// </summary>
        [Label("常规检")]
        NormalInspection = 0,

        /// <summary>
        /// 免检
        /// </summary>
        [Label("免检")]
        InspectionFree,

        /// <summary>
        /// 物料周期检
        /// </summary>
        [Label("物料周期检")]
        ItemRecurringInspection,

        /// <summary>
        /// 驻厂检
        /// </summary>
        [Label("驻厂检")]
        FactoryInspection,


        /// <summary>
        /// 确认检
        /// </summary>
        [Label("确认检")]
        ConfirmInspection,

    }
}
