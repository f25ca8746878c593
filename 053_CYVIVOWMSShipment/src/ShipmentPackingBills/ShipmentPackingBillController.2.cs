using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Data.Transaction;
using CYVIVO.ObjectModel;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.Shipment.PackingRequireBills;
using System.Collections.Generic;
using CYVIVO.Api;
using CYVIVO.WMS.Shipment.ShipmentPackingBills.Datas;
using CYVIVO.WMS.Shipment.Packings;

namespace CYVIVO.WMS.Shipment.ShipmentPackingBills
{
    /// <summary>
    /// 发货装箱单领域控制器
    /// </summary>
    public class ShipmentPackingBillController : CYVIVO.DomainController
    {
        /// <summary>
        /// 国际发货装箱：扫描箱码
        /// </summary>
        /// <param name="boxNo">箱码</param>
        /// <param name="billId">发货装箱单Id</param>
        /// <returns></returns>
        [ApiService("国际发货装箱：扫描箱码")]
        public virtual BoxResData ScanBoxNo(string boxNo, double? billId)
        {
            // Item details are eager-loaded because the box weight below is summed from them.
            var box = Query<PackingRequireBoxDetail>()
                .Where(p => p.No == boxNo)
                .FirstOrDefault(new EagerLoadOptions().LoadWith(PackingRequireBoxDetail.ItemDetailListProperty).LoadWithViewProperty());
            if (box == null)
                throw new ValidationException(string.Format("箱码【{0}】不存在于系统！".L10N(), boxNo));
            // Only the NotUsed state is rejected here; every other box state may be scanned.
            if (box.BoxState == BoxState.NotUsed)
                throw new ValidationException(string.Format("箱码【{0}】处于未使用状态，不允许操作！".L10N(), boxNo));

            // Takes the first bill for the box's requirement bill. Which bill comes back when
            // there are several is not fixed here.
            var bill = Query<ShipmentPackingBill>().Where(p => p.PackingRequireBillId == box.PackingRequireBillId).FirstOrDefault();
            if (bill == null)
                throw new ValidationException("还未生成对应的发货装箱单！".L10N());

            // A null or non-positive billId skips this check. That lets the first scan start a
            // bill. With billId 12 and a box belonging to bill 15, the scan fails.
            if (billId != null && billId > 0 && bill.Id != billId)
                throw new ValidationException("扫描的纸箱不属于当前的发货装箱单！".L10N());

            // Weight is the sum of the item weights, e.g. items of 1.2 and 0.8 give 2.0. Customer
            // code and name are null when the bill has no customer.
            var res = new BoxResData()
            {
                BillId = bill.Id,
                BillNo = bill.No,
                FullWeight = bill.Weight ?? 0m,
                FullBubbleWeight = bill.BubbleWeight ?? 0m,
                CustomerCode = bill.Customer?.Code,
                CustomerName = bill.Customer?.Name,
                BoxData = new BoxData()
                {
                    Id = box.Id,
                    No = box.No,
                    Weight = box.ItemDetailList.Sum(s => s.Weight),
                    BubbleWeight = box.BubbleWeight ?? 0m,
                }
            };
            return res;
        }

        /// <summary>
        /// 国际发货装箱单取消
        /// </summary>
        /// <param name="ids">发货装箱单Id</param>
        public virtual void CancelShipmentPackingBill(List<double> ids)
        {
            // Every bill in ids is updated in one statement, whatever its current state. An empty
            // list updates no rows.
            using (var block = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                // Cancelling also sets UploadState to Retry, so a cancelled bill is queued for
                // upload again.
                DB.Update<ShipmentPackingBill>()
                .Set(p=>p.ShipPackState, ShipPackState.Cancel)
                .Set(p=>p.UploadState, UploadState.Retry)
                .Where(p=>ids.Contains(p.Id))
                .Execute();
                // Without Complete the scope rolls back when disposed and no bill changes.
                block.Complete();
            }
        }
        
        /// <summary>
        /// 国际发货装箱单重新上传
        /// </summary>
        /// <param name="ids">发货装箱单Id</param>
        public virtual void ReUploadShipmentPackingBill(List<double> ids)
        {
            using (var block = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                // Only the upload state changes. ShipPackState is left as it is, so cancelled
                // bills stay cancelled.
                DB.Update<ShipmentPackingBill>()
                .Set(p=>p.UploadState, UploadState.Retry)
                .Where(p=>ids.Contains(p.Id))
                .Execute();
                block.Complete();
            }
        }
    }
}
