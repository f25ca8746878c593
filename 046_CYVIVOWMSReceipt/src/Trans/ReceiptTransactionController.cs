/*
 * Builds and saves inventory transactions for goods receipt against ASNs and hands them to ERP
 * upload. The CreateTransactionData overloads copy ASN header fields, plus fields from either a
 * receipt detail or a delivery detail, into an InvTransactionData. When that data is saved,
 * SaveOptionalData copies the purchase-order, supplier and customer fields onto the stored
 * InvTransaction and converts the received quantity into purchase units. UploadExternalSystem then
 * sends only the ids of the saved transactions to the resolved IAsnErpUpload service.
 */
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.EventMessages.ErpUpdaLoad;

namespace CYVIVO.WMS.Receipt.Trans
{
    /// <summary>
    /// 收货事务事务控制
    /// </summary>
    public class ReceiptTransactionController : InvTransactionController
    {
        /// <summary>
        /// 保存仓库事务的可选字段
        /// </summary>
        /// <param name="invTransaction"></param>
        /// <param name="baseTransactionData"></param>
        public override void SaveOptionalData(CYVIVO.Inventory.TransactionProcessing.BaseTransaction invTransaction, CYVIVO.Inventory.TransactionProcessing.BaseTransactionData baseTransactionData)
        {
            // The base fields are saved first, then the receipt-specific ones are layered on top.
            // Both arguments are expected to be the inventory subtypes cast below.
            base.SaveOptionalData(invTransaction, baseTransactionData);
            InvTransaction invTrans = invTransaction as InvTransaction;
            InvTransactionData invTransData = baseTransactionData as InvTransactionData;

            invTrans.PodistributionId = invTransData.PodistributionId;
            invTrans.PoLinelocationId = invTransData.PoLinelocationId;
            invTrans.PoId = invTransData.PoId;
            invTrans.PoNo = invTransData.PoNo;
            invTrans.PoLineId = invTransData.PoLineId;
            invTrans.PoLineNo = invTransData.PoLineNo;
            invTrans.SupplierId = invTransData.SupplierId;
            invTrans.SupplierAddress = invTransData.SupplierAddress;
            invTrans.CustomerId = invTransData.CustomerId;
            invTrans.EnterpriseId = invTransData.EnterpriseId;
            invTrans.SourceBillId = invTransData.SourceBillId;
            invTrans.OrderNo = invTransData.OrderNo;

            //计算实际收货采购数量
            invTrans.ConvertFigre = invTransData.ConvertFigre;
            // The conversion applies only to ASN stock-in with a positive factor. The guard also
            // keeps the division below from ever dividing by zero.
            if (invTrans.ConvertFigre > 0 && invTransData.OrderType == OrderType.Asn && invTransData.TransactionType == CYVIVO.Inventory.Transactions.TransactionType.StockIn)
            {
                // Received quantity is expressed in purchase units and rounded to 5 decimals. For
                // example, Qty 10 with ConvertFigre 3 gives 3.33333. This replaces on the stored
                // transaction whatever PurchaseQty came from the data.
                invTrans.PurchaseQty = Math.Round(invTrans.Qty / baseTransactionData.ConvertFigre, 5);
                invTrans.PurchaseUnit = invTransData.PurchaseUnit;
            }
        }

        /// <summary>
        /// 收货库存事务上传 ERP（保存动作）
        /// </summary>
        public virtual string UploadExternalSystem(List<InvTransaction> transactions, bool? isCreateMessage = null)
        {
            // A null or empty batch returns an empty string without resolving the upload service.
            if (transactions == null || transactions.Count == 0) return string.Empty;
            // Only transaction ids are passed, along with 0 and the optional message flag as
            // given.
            return AppRuntime.Service.Resolve<IAsnErpUpload>().UploadExternalSystem(0, transactions.Select(p => p.Id).ToList(), isCreateMessage);
        }

        /// <summary>
        /// 构建仓库事务数据  
        /// </summary>
        /// <param name="asn"></param>
        /// <param name="asnDtl"></param>
        /// <param name="asnDeliveryDetail"></param>
        /// <param name="asnSns"></param>
        /// <returns></returns>
        public virtual InvTransactionData CreateTransactionData(Asn asn, AsnDetail asnDtl, AsnDeliveryDetail asnDeliveryDetail = null, EntityList<AsnSn> asnSns = null)
        {
            InvTransactionData transData = new InvTransactionData();
            transData.OrderType = asn.OrderType;
            // The ASN must already carry a transaction id, because Value is read unconditionally.
            transData.TransactionId = asn.TransactionId.Value;
            transData.SourceBillNo = asn.SourceNo;
            transData.BillId = asn.Id;
            transData.BillNo = asn.No;
            transData.BillDetailId = asnDtl.Id;
            transData.BillDetailNo = asnDtl.LineNo;
            transData.Remark = asnDtl.Remark;
            transData.SourceBillId = asn.SourceKey;
            transData.SourceBillDtlId = asnDtl.SourceKey;
            transData.PoId = asnDtl.PurchaseOrderId;
            transData.PoNo = asnDtl.PoNo;
            transData.PoLineId = asnDtl.PurchaseOrderDetailId;
            transData.PoLineNo = asnDtl.PurchaseOrderDetailLineNo;
            transData.SupplierId = asn.SupplierId;
            transData.CustomerId = asn.CustomerId;
            transData.EnterpriseId = asn.EnterpriseId;
            transData.StorerCode = asn.ShipperCode;
            transData.ProjectNo = asn.ProjectNo;
            transData.TaskNo = asn.TaskNo;
            transData.OrderNo = asnDtl.OrderNo;
            transData.SpecialTransMark = SpecialTransMark.Normal;
            // A detail with a child work order is marked as a small-box receipt instead of a
            // normal one.
            if (asnDtl.ChildWo.IsNotEmpty()) transData.SpecialTransMark = SpecialTransMark.SmallBoxReceipt;//增加处理小箱收货的情况
            transData.PurchaseUnit = asnDtl.PurchaseUnit;
            // Purchase quantity here is the detail's actual purchase quantity. For ASN stock-in
            // with a positive factor, SaveOptionalData later recomputes it on the saved
            // transaction.
            transData.PurchaseQty = asnDtl.PurchaseActualQty;
            transData.ConvertFigre = asnDtl.ConvertFigre;
            // The ERP reference id stays null when no delivery detail is supplied. The ERP number
            // always comes from the ASN header.
            transData.PreErpId = asnDeliveryDetail?.SourceKey;
            transData.PreErpNo = asn.ErpNo;

            // Serial numbers are appended in the order of the supplied list. A null list leaves
            // SnList as constructed.
            if (asnSns != null)
            {
                foreach (var item in asnSns)
                {
                    transData.SnList.Add(item.SN);
                }
            }

            return transData;
        }

        /// <summary>
        /// 构建入库通知交货发货明细ERP事务数据
        /// </summary>
        /// <param name="asn">入库通知单</param>
        /// <param name="asnDtl">入库通知单交货发货明细</param>
        /// <returns></returns>
        public virtual InvTransactionData CreateTransactionData(Asn asn, AsnDeliveryDetail asnDtl)
        {
            // This overload works from a delivery detail. It sets no remark, serial numbers or ERP
            // references, and it always uses the Normal mark.
            InvTransactionData transactionData = new InvTransactionData();


            transactionData.OrderType = asn.OrderType;
            transactionData.TransactionId = asn.TransactionId.Value;
            transactionData.SourceBillNo = asn.SourceNo;
            transactionData.BillId = asn.Id;
            transactionData.BillNo = asn.No;
            transactionData.BillDetailId = asnDtl.Id;
            transactionData.BillDetailNo = asnDtl.LineNo;
            transactionData.SourceBillId = asn.SourceKey;
            transactionData.SourceBillDtlId = asnDtl.SourceKey;
            // PO id and line number are read through the loaded PurchaseOrderDetail, so that
            // navigation must be present. The line id comes from the detail's own field.
            transactionData.PoId = asnDtl?.PurchaseOrderDetail.Id;
            transactionData.PoNo = asnDtl.PoNo;
            transactionData.PoLineId = asnDtl?.PurchaseOrderDetailId;
            transactionData.PoLineNo = asnDtl?.PurchaseOrderDetail.LineNo;
            transactionData.SupplierId = asn.SupplierId;
            transactionData.CustomerId = asn.CustomerId;
            transactionData.EnterpriseId = asn.EnterpriseId;
            transactionData.StorerCode = asn.ShipperCode;
            transactionData.ProjectNo = asn.ProjectNo;
            transactionData.TaskNo = asn.TaskNo;
            transactionData.OrderNo = asnDtl.OrderNo;
            transactionData.SpecialTransMark = SpecialTransMark.Normal;
            transactionData.PurchaseUnit = asnDtl.PurchaseUnit;
            // Purchase quantity is the expected quantity, not an actual received quantity.
            transactionData.PurchaseQty = asnDtl.ExpectQty;
            // The delivery detail must have a conversion factor, because Value is read
            // unconditionally.
            transactionData.ConvertFigre = asnDtl.ConvertFigre.Value;

            return transactionData;
        }

    }
}
