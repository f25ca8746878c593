namespace CYVIVO.LES.RetreatItemManage
{
    /// <summary>
    /// 退料仓库类型
    /// </summary>
    public enum RetreatWarehouseType
    {
        /// <summary>
        /// 外部
        /// </summary>
        [CYVIVO.ObjectModel.Label("外部")]
        External,
        /// <summary>
        /// 内部
        /// </summary>
        [CYVIVO.ObjectModel.Label("内部")]
        Internal
    }
}
