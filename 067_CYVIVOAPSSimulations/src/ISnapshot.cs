namespace CYVIVO.APS.Simulations
{
    /// <summary>
    /// Holds two sets of simulation values so a trial change can be taken and rolled back; save
    /// both sets before switching between them.
    /// </summary>
    public interface ISnapshot
    {
        /// <summary>
        /// 保存仿真新的属性值
        /// </summary>
        void SaveNewValues();
        /// <summary>
        /// 保存仿真原始属性值
        /// </summary>
        void SaveOldValues();
        /// <summary>
        /// 切换仿真属性值到仿真新属性值
        /// </summary>
        void ToNewValues();
        /// <summary>
        /// 切换到仿真原始属性值
        /// </summary>
        void ToOldValues();
    }
}
