namespace CYVIVO.WMS.Interfaces.Datas
{
    /// <summary>
    /// Container details shown on the handheld. Every field, the recycle time included, travels as
    /// a string.
    /// </summary>
    public class ContainerData
    {
        /// <summary>
        /// 容器编码
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 容器名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 离开时间
        /// </summary>
        public string RecycleDateTime { get; set; }
        /// <summary>
        /// 提示，需先检查托盘编码是否存在。
        /// </summary>
        public string Tips { get; set; }
        /// <summary>
        /// 容器类型
        /// </summary>
        public string ContainerType { get; set; }
    }
}
