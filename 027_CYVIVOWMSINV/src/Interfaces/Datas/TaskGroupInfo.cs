namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    /// <summary>
    /// Summary of a count task group with counted and uncounted quantities.
    /// </summary>
    public class TaskGroupInfo
    {
        /// <summary>
        /// Identifier of the task group.
        /// </summary>
        public double TaskGroupId { get; set; }
        /// <summary>
        /// 任务组编号
        /// </summary>
        public string TaskGroupNo { get; set; }
        /// <summary>
        /// 盘点维度
        /// </summary>
        public string CountDimension { get; set; }

        /// <summary>
        /// 已盘点数量
        /// </summary>
        public decimal CountQty { get; set; }

        /// <summary>
        /// 未经盘点
        /// </summary>
        public decimal NoCountQty { get; set; }
            
        /// <summary>
        /// 盘点储位
        /// </summary>
        public string LocCode { get; set; }
    }
}
