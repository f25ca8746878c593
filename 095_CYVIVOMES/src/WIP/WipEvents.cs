using System;
using CYVIVO.Common;

namespace CYVIVO.MES.WIP
{
    /// <summary>
    /// 在制品采集完成事件：一次工序采集（过站）保存后发布
    /// </summary>
    [Serializable]
    public class WipCollectedEvent
    {
        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId { get; set; }

        /// <summary>
        /// 产品（物料）Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 产品条码
        /// </summary>
        public string Sn { get; set; }

        /// <summary>
        /// 资源Id
        /// </summary>
        public double ResourceId { get; set; }

        /// <summary>
        /// 工序Id
        /// </summary>
        public double ProcessId { get; set; }

        /// <summary>
        /// 工位Id
        /// </summary>
        public double StationId { get; set; }

        /// <summary>
        /// 员工Id
        /// </summary>
        public double EmployeeId { get; set; }

        /// <summary>
        /// 采集结果
        /// </summary>
        public ResultType Result { get; set; }

        /// <summary>
        /// 工序采集记录Id
        /// </summary>
        public double WipProductProcessId { get; set; }
    }

    /// <summary>
    /// 在制品完工事件：产品走完工艺路线（在制品版本完成）时发布
    /// </summary>
    [Serializable]
    public class WipFinishedEvent
    {
        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId { get; set; }

        /// <summary>
        /// 产品（物料）Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 产品条码
        /// </summary>
        public string Sn { get; set; }

        /// <summary>
        /// 最后采集的资源Id
        /// </summary>
        public double ResourceId { get; set; }

        /// <summary>
        /// 最后采集的工序Id
        /// </summary>
        public double ProcessId { get; set; }

        /// <summary>
        /// 员工Id
        /// </summary>
        public double EmployeeId { get; set; }
    }
}
