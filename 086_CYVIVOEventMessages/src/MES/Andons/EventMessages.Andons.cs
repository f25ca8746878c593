/*
 * Declares part of the partial IAndonManage interface, whose methods raise or update andon records
 * from repairs, scheduling, inspections, fixtures, spare-part checks, board notices and weighing.
 * DefaultAndonManage implements it with empty bodies, so every void member returns without any
 * effect. The three members that yield something give fixed values: an empty andon code, an empty
 * string and a PushWay cast from 20. A caller going through the default cannot tell whether an
 * andon was created.
 */
using CYVIVO.Services;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.MES.Andons
{
    public partial interface IAndonManage
    {

        /// <summary>
        /// 修理单状态变更更新Andon
        /// </summary>
        /// <param name="repairId">设备修理申请单id</param>
        /// <param name="type">更改类型</param>
        void RepairUpdateAndonManage(double repairId, RepairUpdateType type);

        /// <summary>
        /// 线边仓割草待处理生产通知单
        /// </summary>
        /// <param name="noteId">清理生产通知单ID</param>
        /// <param name="type"></param>
        /// <param name="msg"></param>
        /// <param name="bill"></param>
        /// <param name="itemNo"></param>
        /// <param name="isPleaseny"></param>
        void CreateAndonManageInScheduling(
            List<double> scheduleIds,
            double andonId, decimal grassSilkQty= 0);

        /// <summary>
        /// 创建超市线割草计划单
        /// </summary>
        /// <param name="noteId"></param>
        /// <param name="type"></param>
        /// <param name="enums"></param>
        void SupGrassCreateAndon(double noteId, Type type, List<ConfirmEnterpriseEnum> enums, string msg, string handleType, int? invOrg, string sourceNo);
        /// <summary>
        /// 创建超市线割草计划单
        /// </summary>
        /// <param name="noteId"></param>
        /// <param name="type"></param>
        /// <param name="enums"></param>
        void SupGrassCreateAndon(double noteId, Type type, List<ConfirmEnterpriseEnum> enums, string msg, string handleType, string sourceNo);

        /// <summary>
        /// 创建一个巡检单
        /// </summary>
        /// <param name="billId"></param>
        /// <param name="msg"></param>
        /// <param name="invOrg"></param>
        void CreateAndonManagePatrolInspBill(double billId, string msg, int? invOrg);

        /// <summary>
        /// The int type has no enum behind it, so any integer compiles here.
        /// </summary>
        void CreateAndonManageFinAsn(double billId, string msg, int type);

        /// <summary>
        /// 来料检验
        /// </summary>
        /// <param name="billId"></param>
        /// <param name="msg"></param>
        void CreateAndonManageIqcBill(double billId, string billNo, string msg);

        /// <summary>
        /// 入库检验
        /// </summary>
        /// <param name="billId"></param>
        /// <param name="msg"></param>
        void CreateAndonManageStorageInspection(double billId, string billNo, string msg);

        /// <summary>
        /// 治具归还首件确认单
        /// </summary>
        /// <param name="billId"></param>
        /// <param name="msg"></param>
        void CreateAndonManageFixtureBill(double billId, string billNo, string msg);

        /// <summary>
        /// billId is nullable here, unlike CreateAndonManageIqcBill, so null is an accepted
        /// argument; invOrg is nullable too.
        /// </summary>
        void CreateAndonManageGrassSilkBill(double? billId, string billNo, string msg, int? invOrg);

        /// <summary>
        /// andonCode is an out parameter, so every implementation must assign it on each return
        /// path, and callers read the resulting code from it.
        /// </summary>
        void CreateAndonManageFromCsRepair(double? andonId, double prodNoteId, FaultType? faultType, string msg, double equipRepairBillId, out string andonCode);

        /// <summary>
        /// Takes a System.Type value rather than an enum to describe the source, as
        /// SupGrassCreateAndon does.
        /// </summary>
        void CreateAndonManageSupGrassRemind(double prodNoteId, System.Type type, string billNo, string msg);

        /// <summary>
        /// 创建安灯-治具-归还
        /// </summary>
        /// <param name="billId"></param>
        /// <param name="billNo"></param>
        /// <param name="msg"></param>
        void CreateAndonManageFixtureBillSubmit(double? billId, string billNo, string msg, int? invOrg);

        /// <summary>
        /// 备件点检计划
        /// </summary>
        /// <param name="billId"></param>
        /// <param name="billNo"></param>
        /// <param name="msg"></param>
        void CreateAndonSparePartCheck(string billNo, string msg, int? invOrg, double pustEmplyeeId);


        /// <summary>
        /// The type is a plain integer code. Among these int type parameters, only the value 0 of
        /// CreateAndonManageMixedBatch is documented.
        /// </summary>
        void CreateAndonManageBoardNotice(string msg, int? invOrg, int type);

        /// <summary>
        /// 创建安灯-大配料不合格
        /// </summary>
        /// <param name="billId"></param>
        /// <param name="billNo"></param>
        /// <param name="msg"></param>
        /// <param name="type">0：经检验不合格</param>
        void CreateAndonManageMixedBatch(double? billId, string billNo, string msg, int? invOrg, int type);

        /// <summary>
        /// 创建安灯-称重复核不一致
        /// </summary>
        /// <param name="batchCode">配送批次</param>
        /// <param name="msg"></param>
        /// <param name="invOrg">组织</param>
        void CreateAndonManageProduceWeigh(string batchCode, string msg, int? invOrg);
    }

    /// <summary>
    /// Implements IAndonManage without side effects: no member stores anything or throws.
    /// </summary>
    public class DefaultAndonManage : IAndonManage
    {
        public void CreateAndonManageBoardNotice(string msg, int? invOrg, int type)
        {
        }

        public void CreateAndonManageFinAsn(double billId, string msg, int type)
        {
        }

        public void CreateAndonManageFixtureBill(double billId, string billNo, string msg)
        {
        }

        public void CreateAndonManageFromCsRepair(double? andonId, double prodNoteId, FaultType? faultType, string msg, double equipRepairBillId, out string andonCode)
        {
            // Setting an empty string meets the language rule that an out parameter is assigned
            // before return, and callers get "" rather than null.
            andonCode = "";
        }

        public void CreateAndonManageGluePatrolInsp(double? billId, string billNo, string msg, int? invOrg)
        {
        }

        public void CreateAndonManageGrassSilkBill(double? billId, string billNo, string msg, int? invOrg)
        {
        }

        /// <summary>
        /// The default of 0 matches the interface's default. C# takes an omitted argument's value
        /// from the declaration the call binds to, so keep both defaults the same.
        /// </summary>
        public void CreateAndonManageInScheduling(List<double> scheduleIds, double andonId, decimal grassSilkQty = 0)
        {
        }

        public void CreateAndonManageIqcBill(double billId, string billNo, string msg)
        {
        }

        public void CreateAndonManageMixedBatch(double? billId, string billNo, string msg, int? invOrg, int type)
        {
        }


        public void CreateAndonManageOutboundBill(double? billId, string billNo, string msg, int? invOrg)
        {
        }

        public void CreateAndonManagePatrolInspBill(double billId, string msg, int? invOrg)
        {
        }

        public void CreateAndonManageFixtureBillSubmit(double? billId, string billNo, string msg, int? invOrg)
        {
        }

        /// <summary>
        /// The parameter is named billNo here but batchCode in the interface. A named argument must
        /// use batchCode through IAndonManage and billNo through this class.
        /// </summary>
        public void CreateAndonManageProduceWeigh(string billNo, string msg, int? invOrg)
        {
        }

        public void CreateAndonManageSupGrassRemind(double prodNoteId, Type type, string billNo, string msg)
        {
        }

        public void CreateAndonSparePartCheck(string billNo, string msg, int? invOrg, double pustEmplyeeId)
        {
        }

        public void CreateAndonManageStorageInspection(double billId, string billNo, string msg)
        {
        }

        public void CreateUploadTransactionAlter(string msg)
        {
        }

        public PushWay GetPushWay(Type type)
        {
            // Returns the PushWay whose underlying number is 20 for any type passed. The cast
            // compiles even if PushWay names no member with that value.
            return (PushWay)20;
        }

        public string GetTJAD(List<double> repairId, DateTime closetimeBen, DateTime closetimeEnd, double WipResourceId)
        {
            // Returns an empty string, not null, for any repair ids, time range and resource.
            return "";
        }

        public void RepairUpdateAndonManage(double repairId, RepairUpdateType type)
        {
        }

        public void SupGrassCreateAndon(double noteId, Type type, List<ConfirmEnterpriseEnum> enums, string msg, string handleType, int? invOrg, string sourceNo)
        {
        }

        /// <summary>
        /// This overload drops invOrg. A call with six arguments whose sixth is a string binds
        /// here, and a call with seven binds to the overload above.
        /// </summary>
        public void SupGrassCreateAndon(double noteId, Type type, List<ConfirmEnterpriseEnum> enums, string msg, string handleType, string sourceNo)
        {
        }
    }
}
