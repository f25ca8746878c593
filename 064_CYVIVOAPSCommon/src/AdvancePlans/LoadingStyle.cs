namespace CYVIVO.APS.Common.AdvancePlans
{
    public enum LoadingStyle
    {
        /// <summary>
        /// 实单负载
        /// </summary>
        IsFirmOrder,
        /// <summary>
        /// 评审负载
        /// </summary>
        Auditing,
        /// <summary>
        /// 非实单负载
        /// </summary>
        Ret,
        /// <summary>
        /// Has no label comment, unlike the other members.
        /// </summary>
        IsMemory,
    }
}
