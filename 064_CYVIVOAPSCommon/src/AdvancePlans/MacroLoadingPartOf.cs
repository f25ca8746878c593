namespace CYVIVO.APS.Common.AdvancePlans
{
    /// <summary>
    /// Values are explicit, so changing them changes stored or passed data.
    /// </summary>
    public enum MacroLoadingPartOf
    {
        /// <summary>
        /// 哪一部分
        /// </summary>
        Section = 0,
        /// <summary>
        /// 交期
        /// </summary>
        DeliveryDate = 1,
        /// <summary>
        /// 初始交期
        /// </summary>
        InitDeliveryDate = 2,
    }
}
