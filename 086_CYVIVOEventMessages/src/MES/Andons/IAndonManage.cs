using CYVIVO.Services;
using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.MES.Andons
{
    /// <summary>
    /// DefaultAndonManage is the fallback when no other implementation of this contract is
    /// registered.
    /// </summary>
    [Service(FallbackType = typeof(DefaultAndonManage))]
    public interface IAndonManage
    {
        void RepairUpdateAndonManage(double repairId, RepairUpdateType type);
        /// <summary>
        /// 获取总计待办
        /// </summary>
        /// <param name="repairId">维修单Ids</param>
        /// <param name="closetimeBen">取得关闭时间范围</param>
        /// <param name="closetimeEnd">取得关闭时间范围</param>
        /// <param name="WipResourceId">工作资源</param>
        /// <returns></returns>
        string GetTJAD(List<double> repairId, DateTime closetimeBen, DateTime closetimeEnd, double WipResourceId);

        /// <summary>
        /// grassSilkQty defaults to zero, so callers without a grass silk quantity can leave it
        /// out.
        /// </summary>
        void CreateAndonManageInScheduling(List<double> scheduleIds, double andonId,decimal grassSilkQty=0);
        /// <summary>
        /// This overload adds invOrg; the next one has the same parameters without it.
        /// </summary>
        void SupGrassCreateAndon(double noteId,Type type, List<CYVIVO.ZENNOTIA.BaseData.Enums.ConfirmEnterpriseEnum> enums, string msg, string handleType, int? invOrg, string sourceNo);
        void SupGrassCreateAndon(double noteId,Type type, List<CYVIVO.ZENNOTIA.BaseData.Enums.ConfirmEnterpriseEnum> enums, string msg, string handleType, string sourceNo);
        void CreateAndonManagePatrolInspBill(double billId, string msg, int? invOrg);
        void CreateAndonManageFinAsn(double billId, string msg, int type);
        void CreateAndonManageIqcBill(double billId, string billNo, string msg);
        void CreateAndonManageStorageInspection(double billId, string billNo, string msg);
        void CreateAndonManageFixtureBill(double billId, string billNo, string msg);
        void CreateAndonManageGrassSilkBill(double? billId, string billNo, string msg,int? invOrg);
        /// <summary>
        /// andonId may be null, and the code of the alert is handed back through the out parameter
        /// andonCode.
        /// </summary>
        void CreateAndonManageFromCsRepair(double? andonId,double prodNoteId, FaultType? faultType, string msg,double equipRepairBillId,out string andonCode);
        void CreateAndonManageSupGrassRemind(double prodNoteId,Type type, string billNo, string msg);
        void CreateUploadTransactionAlter(string msg);
        /// <summary>
        /// The push way is chosen by the type passed in, the same kind of Type argument the
        /// SupGrass methods take.
        /// </summary>
        CYVIVO.ZENNOTIA.BaseData.Enums.PushWay GetPushWay(Type type);
        void CreateAndonManageGluePatrolInsp(double? billId, string billNo, string msg, int? invOrg);
        void CreateAndonManageOutboundBill(double? billId, string billNo, string msg,int? invOrg);
        void CreateAndonManageFixtureBillSubmit(double? billId, string billNo, string msg, int? invOrg);
        /// <summary>
        /// Unlike the other alert methods, this one also names the employee to push to.
        /// </summary>
        void CreateAndonSparePartCheck(string billNo,string msg,int? invOrg,double pustEmplyeeId);
        /// <summary>
        /// type is a bare int here, so callers must agree on its values.
        /// </summary>
        void CreateAndonManageBoardNotice(string msg, int? invOrg,int type);
		//混批logo
        void CreateAndonManageMixedBatch(double? billId, string billNo, string msg, int? invOrg, int type);
        void CreateAndonManageProduceWeigh(string billNo, string msg, int? invOrg);
    }
}
