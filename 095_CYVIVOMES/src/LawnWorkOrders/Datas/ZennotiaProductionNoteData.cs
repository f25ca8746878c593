using CYVIVO.Domain;
using System;
using System.Collections.Generic;

namespace CYVIVO.MES.LawnWorkOrders.Datas
{
    /// <summary>
    /// 草坪看板数据接口
    /// </summary>
    [Serializable]
    public class ZennotiaProductionNoteData
    {
        /// <summary>
        /// This is created lazily by SchedulingIdList, so the getter never returns null unless the
        /// setter is given null.
        /// </summary>
        private List<double> schedulingIdList;
        #region  属性
        /// <summary>
        /// 生产排程计划单ID
        /// </summary>
        public double ProductionNoteId { get; set; }
        /// <summary>
        /// 排序位置
        /// </summary>
        public int SortIndex { get; set; }
        /// <summary>
        /// 套产号
        /// </summary>
        public string OverProductionNo { get; set; }
        /// <summary>
        /// 缸号
        /// </summary>
        public double? MachineId { get; set; }
        /// <summary>
        /// 缸号编码
        /// </summary>
        public string MachineCode { get; set; }
        /// <summary>
        /// 缸号名称
        /// </summary>
        public string MachineName { get; set; }
        /// <summary>
        /// 计划开始生产时间
        /// </summary>
        public DateTime PlanBeginDate { get; set; }
        /// <summary>
        /// 是否修改标识，true：是，false：否
        /// </summary>
        public bool IsChanged { get; set; }
        /// <summary>
        /// 计划完成时间
        /// </summary>
        public DateTime PlanEndDate { get; set; }

        /// <summary>
        /// 调整缸号
        /// </summary>
        public bool MachineChanged { get; set; }
        /// <summary>
        /// 调整开始时间
        /// </summary>
        public bool PlanBeginDateChanged { get; set; }
        /// <summary>
        /// 调整完成时间
        /// </summary>
        public bool PlanEndDateChanged { get; set; }
        /// <summary>
        /// 调整排序
        /// </summary>
        public bool SortIndexChanged { get; set; }
        /// <summary>
        /// 调整套产号
        /// </summary>
        public bool OverProductionNoChanged { get; set; }
        /// <summary>
        /// 排程ID
        /// </summary>
        public List<double> SchedulingIdList
        {
            // The first read creates and keeps an empty list, so callers can Add without a null
            // check.
            get { if (schedulingIdList == null) { schedulingIdList = new List<double>(); } return schedulingIdList; }
            // Assigning null is allowed; the next read replaces it with a fresh empty list.
            set { schedulingIdList = value; }
        }
        #endregion
    }
}
