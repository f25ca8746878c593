using System;

namespace CYVIVO.MES.TaskManagement.Dispatchs.ViewModels
{
    /// <summary>
    /// 按执行对象（员工、员工组、班组）汇总的报工记录数
    /// </summary>
    [Serializable]
    public class WorkEmployeeGroup
    {
        /// <summary>
        /// 执行对象Id
        /// </summary>
        public double WorkEmployeeId { get; set; }

        /// <summary>
        /// 报工记录数
        /// </summary>
        public int SendQty { get; set; }
    }
}
