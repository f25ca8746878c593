/*
 * Exposes WCS instruct operations to the rest of the system as thin delegating methods; each one
 * resolves ProcessInstructController, InstructController or IWcsRequest from AppRuntime.Service at
 * call time and forwards its arguments. The two CreateInstruct overloads check their input first
 * and throw a ValidationException that carries the pallet number before handing off.
 * CancelInstruct builds a CancelInstructData request from the warehouse code and the pallet list.
 * GetTaskInstruct maps stored instructs into TaskInstructData and drops cancelled and finished
 * ones. The class holds no state of its own, so its methods can be called in any order.
 */
using CYVIVO.Services;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Common;
using CYVIVO.WMS;
using CYVIVO.WMS.Interfaces;
using CYVIVO.EventMessages.WCS;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.WCS.Instructs;
using CYVIVO.WCS.Commom.Datas;
using CYVIVO.WCS.Devices;
using CYVIVO.Warehouses;
using CYVIVO.WCS.ProcessInstructs;
using CYVIVO.Core.Enums;

namespace CYVIVO.WCS.Commom
{
    /// <summary>
    /// WCS公共功能类
    /// </summary>
    public class WcsCommonController : DomainController,IInstruct
    {
        /// <summary>
        /// 创建出库下发WCS指令
        /// </summary>
        /// <param name="warehouseId"></param>
        /// <param name="lpn"></param>
        /// <param name="startAddr"></param>
        /// <param name="targetAddr"></param>
        /// <param name="instructType"></param>
        /// <param name="priority"></param>
        public virtual void CreateInstruct(double warehouseId, string lpn, string startAddr, string targetAddr, InstructType instructType, List<double> taskIds, int priority = 0)
        {
            // An empty task list is rejected before any controller is resolved, so no instruct is
            // created for a pallet that has no tasks.
            if (!taskIds.Any())
            {
                throw new ValidationException("垛号[{0}]不存在任务，不允许创建上架指令".L10nFormat(lpn));
            }

            // The controller is resolved on each call rather than kept in a field. The warehouse
            // id and the target address string are passed on unchanged, together with the task ids
            // and the priority, which defaults to 0.
            ProcessInstructController processInstructController = AppRuntime.Service.Resolve<ProcessInstructController>();
            processInstructController.CreateInstruct(warehouseId, lpn, startAddr, targetAddr, instructType, taskIds, priority);
        }

        /// <summary>
        /// 创建出库下发WCS指令
        /// </summary>
        /// <param name="lpn"></param>
        /// <param name="startAddr"></param>
        /// <param name="targeLoc"></param>
        /// <param name="instructType"></param>
        /// <param name="taskIds"></param>
        /// <param name="priority"></param>
        public virtual void CreateInstruct(string lpn, string startAddr, StorageLocation targeLoc, InstructType instructType, List<double> taskIds, int priority = 0)
        {
            // The same empty-task check as the other overload runs first.
            if (!taskIds.Any())
            {
                throw new ValidationException("垛号[{0}]不存在任务，不允许创建上架指令".L10nFormat(lpn));
            }

            // This overload needs a StorageLocation object, so a null location is reported as a
            // validation error with the pallet number instead of reaching
            // ProcessInstructController.
            if (targeLoc == null)
            {
                throw new ValidationException("垛号[{0}]创建上架指令时，库位对象为空异常".L10nFormat(lpn));
            }

            ProcessInstructController processInstructController = AppRuntime.Service.Resolve<ProcessInstructController>();
            processInstructController.CreateInstruct(lpn, startAddr, targeLoc, instructType, taskIds, priority);

        }

        /// <summary>
        /// 取消指令
        /// </summary>
        /// <param name="warehouseId">仓库ID</param>
        /// <param name="lpns">垛号</param>
        public virtual void CancelInstruct(double? warehouseId, List<string> lpns)
        {
            var instructDto = new CancelInstructData();
            // If GetById returns null, the null-conditional operator leaves WarehouseCode null and
            // the cancel request is still sent.
            instructDto.WarehouseCode = RF.GetById<Warehouse>(warehouseId)?.Code;
            instructDto.Barcode = lpns;
            //调用DLL提供接口发送请求
            AppRuntime.Service.Resolve<IWcsRequest>().SendCancelInstruct(instructDto);
        }

        /// <summary>
        /// 获取WCS任务工单
        /// </summary>
        /// <param name="taskIds"></param>
        public virtual List<TaskInstructData> GetTaskInstruct(List<double> taskIds)
        {
            var data = new List<TaskInstructData>();
            InstructController instructController = AppRuntime.Service.Resolve<InstructController>();
            var instruct = instructController.GetTaskInstructs(taskIds);
            // Only instructs whose WMS status is neither Cancel nor Finish are kept, so if every
            // instruct for the given tasks is finished or cancelled the result is an empty list.
            // The status is sent as its integer value.
            instruct.Where(p => p.WmsStatus != WMSStatus.Cancel && p.WmsStatus != WMSStatus.Finish).ForEach(p =>
            {
                data.Add(new TaskInstructData()
                {
                    TaskId = p.TaskManagementId,
                    Lpn = p.PalletBarcode,
                    WmsStatus = (int)p.WmsStatus
                });
            });
            return data;
        }

        /// <summary>
        /// 检查WCS指令是否存在已创建或下发的指令
        /// </summary>
        /// <param name="lpn"></param>
        public virtual bool CheckWmsInstructStatus(string lpn)
        {
            var instructController = AppRuntime.Service.Resolve<InstructController>();
            var instructCount = instructController.GetCreatedSendedInstructs(lpn);
            // Returns true once at least one created or sent instruct is counted for the pallet; a
            // count of 0 gives false.
            return instructCount > 0;
        }

        /// <summary>
        /// 校验MES指令单的托盘ID是否已经下单过了，防止重复
        /// </summary>
        /// <param name="lpns"></param>
        public virtual List<string> CheckLpnHasInstruct(List<string> lpns)
        {
            var instructController = AppRuntime.Service.Resolve<InstructController>();
            // The pallet ids reported by InstructController are turned into a List before they are
            // returned.
            var notFinishList = instructController.GetHasInstructLpns(lpns);
            return notFinishList.ToList();
        }

        /// <summary>
        /// 获取未取消指令的指令ID列表
        /// </summary>
        /// <param name="dBillIdList">移库单id列表</param>
        /// <param name="dBillDtlIdList">移库单明细单id列表</param>
        /// <returns></returns>
        public virtual List<double> GetNotCancelAssignIdList(List<double> dBillIdList, List<double> dBillDtlIdList)
        {
            return AppRuntime.Service.Resolve<InstructController>().GetNotCancelAssignIdList(dBillIdList, dBillDtlIdList);
        }

        /// <summary>
        /// 获取dId的首次记录的指令（多条指令记录时）
        /// </summary>
        /// <param name="dIdList">请求id列表</param>
        /// <param name="isTaskSourceId">来源单或者入库任务</param>
        /// <returns></returns>
        public virtual List<double> GetDtidOneInstruct(List<double> dIdList, bool isTaskSourceId = false)
        {
            return AppRuntime.Service.Resolve<InstructController>().GetDtidOneInstruct(dIdList, isTaskSourceId);
        }

        /// <summary>
        /// 根据移库单获取生成的指令任务ids
        /// </summary>
        /// <param name="orderType"></param>
        /// <param name="billId">移库单id</param>
        /// <param name="taskSourceIdList">任务来源id列表</param>
        /// <param name="wmsStatus">WMSStatus</param>
        /// <returns></returns>
        public virtual List<double> GetInstructTaskIds(OrderType orderType, double billId, List<double> taskSourceIdList, List<WMSStatus> wmsStatus)
        {
            // Pure pass-through: all filtering by order type, bill id, task sources and the status
            // set is done by InstructController.
            return AppRuntime.Service.Resolve<InstructController>().GetInstructTaskIds(orderType, billId, taskSourceIdList, wmsStatus);
        }


        /// <summary>
        /// 根据单据ID取出未下发的任务ID
        /// </summary>
        /// <param name="orderType"></param>
        /// <param name="billId"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public virtual List<double> GetTasksByBillid(OrderType orderType, double billId, WMSStatus state)
        {
            return AppRuntime.Service.Resolve<InstructController>().GetTasksByBillid(orderType, billId, state);
        }
    }
}
