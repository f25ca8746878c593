namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Interfaces
{
    /// <summary>
    /// 输出前处理结果接口
    /// </summary>
    public interface IMrpOutput
    {
        /// <summary>
        /// 输出结果前处理结果
        /// </summary>
        /// <param name="mrpTemplate">齐套方法上下文</param>
        /// <returns>处理后未满足的需求数量</returns>
        double TrimOutput(MrpTemplate mrpTemplate);
    }
}
