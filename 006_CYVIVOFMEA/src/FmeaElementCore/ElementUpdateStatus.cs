namespace CYVIVO.FMEA.FmeaElementCore
{
    /// <summary>
    /// Save stamps Updating and Submit stamps Updated on the main element (when requested) and on
    /// its nodes.
    /// </summary>
    public enum ElementUpdateStatus
    {
        /// <summary>
        /// 无更新
        /// </summary>
        [LabelOfField("无更新")]
        None = 0,
        /// <summary>
        /// 更新中
        /// </summary>
        [LabelOfField("更新中")]
        Updating = 1,
        /// <summary>
        /// 已更新
        /// </summary>
        [LabelOfField("更新完成")]
        Updated = 2,

    }
}
