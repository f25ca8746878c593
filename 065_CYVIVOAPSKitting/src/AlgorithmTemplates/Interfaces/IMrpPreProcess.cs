namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Interfaces
{
    /// <summary>
    /// 预分配物料
    /// </summary>
    public interface IMrpPreProcess
    {
        /// <summary>
        /// 预分配物料处理
        /// </summary>
        /// <param name="kittingManager">齐套方法上下文</param>
        void PreProcess(MrpTemplate kittingManager);
    }
}
