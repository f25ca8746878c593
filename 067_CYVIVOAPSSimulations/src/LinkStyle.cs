namespace CYVIVO.APS.Simulations
{
    /// <summary>
    /// 方案项目的工序联动方式（方案项目 LinkStyle 的取值：1 全联动，2 前联动，3 后联动，4 单工序）
    /// </summary>
    public static class LinkStyle
    {
        /// <summary>
        /// 单工序（不联动）
        /// </summary>
        public const int WithoutHopOn = 4;
    }
}
