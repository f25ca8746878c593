using System;
using System.Collections.Generic;

namespace CYVIVO.MES.TaskManagement.Dispatchs
{
    /// <summary>
    /// 任务单执行对象信息：已选执行对象与可选的班组、员工组、员工
    /// </summary>
    [Serializable]
    public class TaskPerformerInfo
    {
        /// <summary>
        /// 是否已选择执行对象
        /// </summary>
        public bool IsSelectedTaskPerformer { get; set; }

        /// <summary>
        /// 已选的执行对象
        /// </summary>
        public List<AdoInfo> SelectedAdoInfos { get; set; } = new List<AdoInfo>();

        /// <summary>
        /// 可选的执行对象
        /// </summary>
        public List<AdoInfo> AdoInfos { get; set; } = new List<AdoInfo>();

        /// <summary>
        /// 班组、员工组或员工的下拉项
        /// </summary>
        public List<ShiftEmployeeInfo> ShiftEmployeeInfos { get; set; } = new List<ShiftEmployeeInfo>();
    }

    /// <summary>
    /// 班组、员工组或员工的下拉项
    /// </summary>
    [Serializable]
    public class ShiftEmployeeInfo
    {
        /// <summary>
        /// 显示名
        /// </summary>
        public string AdoName { get; set; }

        /// <summary>
        /// 值
        /// </summary>
        public string AdoValue { get; set; }
    }
}
