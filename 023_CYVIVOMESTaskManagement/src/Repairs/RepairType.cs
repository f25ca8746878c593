using CYVIVO.ObjectModel;

namespace CYVIVO.MES.TaskManagement.Repairs
{
    /// <summary>
    /// 维修类型
    /// </summary>
    public enum RepairType
    {
        /// <summary>
        /// 生产返修
        /// </summary>
        [Label("生产返修")]
        ProductRepair = 1,

        /// <summary>
        /// 售后返修
        /// </summary>
        [Label("售后返修")]
        FinishRepair = 2
    }
}
