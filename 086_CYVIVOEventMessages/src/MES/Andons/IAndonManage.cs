/*
 * Declares the andon service contract. It has a summary query that returns a string from repair
 * ids, a close-time range and a work resource id, and a lookup of the push way for a type. It also
 * has calls that record a message, either on its own or against a bill.
 */
using CYVIVO.Services;
using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.MES.Andons
{
    [Service(FallbackType = typeof(DefaultAndonManage))]
    public partial interface IAndonManage
    {
        /// <summary>
        /// 获取总计待办
        /// </summary>
        /// <param name="repairId">维修单Ids</param>
        /// <param name="closetimeBen">取得关闭时间范围</param>
        /// <param name="closetimeEnd">取得关闭时间范围</param>
        /// <param name="WipResourceId">工作资源</param>
        /// <returns></returns>
        string GetTJAD(List<double> repairId, DateTime closetimeBen, DateTime closetimeEnd, double WipResourceId);

        void CreateUploadTransactionAlter(string msg);
        CYVIVO.ZENNOTIA.BaseData.Enums.PushWay GetPushWay(Type type);
        /// <summary>
        /// billId and invOrg are nullable, so callers can pass only a bill number and message.
        /// </summary>
        void CreateAndonManageGluePatrolInsp(double? billId, string billNo, string msg, int? invOrg);
        /// <summary>
        /// Takes the same parameters as CreateAndonManageGluePatrolInsp, but records the message
        /// against an outbound bill.
        /// </summary>
        void CreateAndonManageOutboundBill(double? billId, string billNo, string msg,int? invOrg);
    }
}
