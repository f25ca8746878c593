namespace CYVIVO.Common.CheckAlgorithms
{
    using CYVIVO.Common.CheckAlgorithms.Configs;

    /// <summary>
    /// 校验码算法：按上下文中的配置为编码加上校验位
    /// </summary>
    public interface ICheckAlgorithm
    {
        /// <summary>
        /// 算法上下文（校验位配置）
        /// </summary>
        ICheckContext Context { get; }

        /// <summary>
        /// 根据条码、配置参数组装带校验位的条码
        /// </summary>
        string GenerateCheckBitCode(string code);
    }

    /// <summary>
    /// 校验码算法上下文
    /// </summary>
    public interface ICheckContext
    {
        /// <summary>
        /// 校验位的插入配置
        /// </summary>
        CheckAlgorithmConfig Config { get; set; }
    }
}
