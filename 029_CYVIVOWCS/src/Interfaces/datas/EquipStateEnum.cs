namespace CYVIVO.WCS.Interfaces.datas
{
    /// <summary>
    /// 设备状态
    /// </summary>
    public enum EquipStateEnum
    {
        /// <summary>
        /// 运行
        /// </summary>
        Run = 0,

        /// <summary>
        /// 故障
        /// </summary>
        Fault = 2,

        /// <summary>
        /// 禁用
        /// </summary>
        Disable = 3,

        /// <summary>
        /// 空闲
        /// </summary>
        Idle = 4,
    }
}
