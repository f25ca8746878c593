/*
 * Plain serializable data holder that records which twisting machine is assigned to one work
 * order, with no behaviour of its own.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using CYVIVO.Configuration;
using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Core.Enums;
using CYVIVO.WMS.Receipt;
using CYVIVO.Core.Warehouses;
using CYVIVO.MES.ProductionSchedulings.Configs;

namespace CYVIVO.MES.ProductionSchedulings.Twistings {
    /// <summary>
    /// WorkOrderId is a non-nullable double while MachineId is nullable, so a record always names a
    /// work order but may carry no machine id.
    /// </summary>
    [Serializable]
    public class AppointTaskMachineData {

        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId { get; set; }

        /// <summary>
        /// 加捻机台Id
        /// </summary>
        public double? MachineId { get; set; }

        /// <summary>
        /// 加捻机台Code
        /// </summary>
        public string MachineCode { get; set; }

        /// <summary>
        /// 加捻机台名称
        /// </summary>
        public string MachineName { get; set; }
    }

}
