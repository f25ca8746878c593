/*
 * Declares the contract for creating, cancelling and querying warehouse instructions keyed by LPN
 * and linked to task ids. The Service attribute names DefalitIInstructController as FallbackType.
 * The two CreateInstruct overloads differ in how they give the target: one takes a warehouse id
 * and an address string, the other a StorageLocation. Both default priority to 0.
 */
using CYVIVO.Core.Common;
using CYVIVO.Core.Enums;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.WCS.Commom.Datas;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WMS.Interfaces
{
    [Service(FallbackType = typeof(DefalitIInstructController))]
    public interface IInstruct
    {      
        void CreateInstruct(double warehouseId, string lpn, string startAddr, string targetAddr, InstructType instructType, List<double> taskIds, int priority = 0);

        void CreateInstruct(string lpn, string startAddr, StorageLocation targeLoc, InstructType instructType, List<double> taskIds, int priority = 0);

        void CancelInstruct(double? warehouseId,List<string> lpns);

        List<TaskInstructData> GetTaskInstruct(List<double> taskIds);
        bool CheckWmsInstructStatus(string lpn);
        List<string> CheckLpnHasInstruct(List<string> lpns);

        List<double> GetNotCancelAssignIdList(List<double> dBillIdList, List<double> dBillDtlIdList);

        List<double> GetInstructTaskIds(OrderType orderType, double billId, List<double> taskSourceIdList, List<WMSStatus> wmsStatus);

        List<double> GetDtidOneInstruct(List<double> dIdList, bool isTaskSourceId = false);

        /// <summary>
        /// 根据来源单据获取指定状态的任务
        /// </summary>
        List<double> GetTasksByBillid(OrderType orderType, double billId, WMSStatus state);
    }

    public static class InstructExtension
    {
        /// <summary>
        /// 任意状态的指令对应的任务id
        /// </summary>
        public static List<double> GetInstructTaskIds(this IInstruct instruct, OrderType orderType, double billId, List<double> taskSourceIdList)
            => instruct.GetInstructTaskIds(orderType, billId, taskSourceIdList, System.Enum.GetValues(typeof(WMSStatus)).Cast<WMSStatus>().ToList());
    }
}
