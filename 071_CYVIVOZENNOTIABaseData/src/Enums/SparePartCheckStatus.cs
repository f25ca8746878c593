using CYVIVO.ObjectModel;
namespace CYVIVO.ZENNOTIA.BaseData.Enums
{
    /// <summary>
    /// Spare part acceptance state, implicitly 0 to 2 in declaration order, so new states belong at
    /// the end.
    /// </summary>
    public enum SparePartCheckStatus
    {
        /// <summary>
        /// 待验收
        /// </summary>
        [Label("待验收")]
        WaitInspection,
        /// <summary>
        /// 验收中
        /// </summary>
        [Label("验收中")]
        Inspecting,
        /// <summary>
        /// 已验收
        /// </summary>
        [Label("已验收")]
        Inspectioned,
        // 调用方的别名
        AddedVerification = Inspecting, Closed = Inspectioned,
    }
}
