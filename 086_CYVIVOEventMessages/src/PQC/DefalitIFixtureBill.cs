namespace CYVIVO.EventMessages.PQC
{
    /// <summary>
    /// 返修单接口默认接口实现类
    /// </summary>
    public class DefalitIFixtureBill : IFixtureBill
    {
        /// <summary>
        /// 校验是否是返修
        /// </summary>
        /// <param name="contractNo">合同号</param>
        /// <param name="productionNoteNo">生产通知单号</param>
        /// <returns>true/false</returns>
        public bool IsFixtureBill(string contractNo, string productionNoteNo)
        {
            // Never reports a repair, and the solution-type update below does nothing.
            return false;
        }

        /// <summary>
        /// 更新返修单解决方案
        /// </summary>
        /// <param name="billNo">返修单号</param>
        /// <param name="volumeNoSortie">计划单号</param>
        /// <param name="solutionType">解决方案类型</param>
        public void UpdateFixtureBillSolutionType(string billNo, string volumeNoSortie, ZENNOTIAProcessMode? solutionType)
        {
            
        }
    }
}
