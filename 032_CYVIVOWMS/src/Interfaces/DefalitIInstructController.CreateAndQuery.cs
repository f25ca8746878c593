/*
 * Satisfies IInstruct with placeholder behaviour: both creation overloads discard their arguments,
 * and every query returns a newly built empty list. Callers therefore see no instructions, task
 * ids or LPNs, and get no null.
 */
using CYVIVO.Core.Common;
using CYVIVO.Core.Enums;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.WCS.Commom.Datas;
using CYVIVO.WMS.Common;
using System.Collections.Generic;

namespace CYVIVO.WMS.Interfaces
{
    /// <summary>
    /// 没有安装Wcs模块的默认接口实现
    /// </summary>
    partial class DefalitIInstructController : IInstruct
    {
        /// <summary>
        /// Does nothing with the warehouse, addresses, task ids or priority, so no instruction is
        /// stored.
        /// </summary>
        public void CreateInstruct(double warehouseId, string lpn, string startAddr, string targetAddr, InstructType instructType, List<double> taskIds, int priority = 0)
        {
        }

        public void CreateInstruct(string lpn, string startAddr, StorageLocation targeLoc, InstructType instructType, List<double> taskIds, int priority = 0)
        {
        }

        public List<TaskInstructData> GetTaskInstruct(List<double> taskIds)
        {
            return new List<TaskInstructData>();
        }

        public List<double> GetInstructTaskIds(OrderType orderType, double billId, List<double> taskSourceIdList, List<WMSStatus> wmsStatus)
        {
            return new List<double>();
        }
        /// <summary>
        /// The only virtual member here, so a subclass can override this query alone.
        /// </summary>
        public virtual List<double> GetTasksByBillid(OrderType orderType, double billId, WMSStatus state)
        {
            return new List<double>();
        }
        /// <summary>
        /// Returning an empty list means no given LPN is reported as already having an instruction.
        /// </summary>
        public List<string> CheckLpnHasInstruct(List<string> lpns)
        {
            return new List<string>();
        }
    }
}
