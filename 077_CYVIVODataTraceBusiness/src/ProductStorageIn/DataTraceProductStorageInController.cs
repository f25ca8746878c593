/*
 * Saves finished-goods storage-in barcode rows against trace main data and decides when that
 * collection is complete. For syncing, it reads the bill named in the message, keeps only the
 * barcode ids not yet saved, fetches those ToStorageBarcode rows for the work order and saves one
 * new row per barcode. IsSyncFinished takes the work order id from the main data context and
 * checks the work order's state, its pending barcodes and its finish quantity against the saved
 * rows.
 */
namespace CYVIVO.DataTrace.Business.ProductStorageIn
{
    using CYVIVO.DataTrace.TraceMainDatas;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.EventMessages.DataTrace.PushMsg.ProductInWarehouse;
    using CYVIVO.ProductIntfc.ProductStorages;
    using System.Collections.Generic;
    using System.Linq;
    using System;
    using CYVIVO.MES.WorkOrders;
    using CYVIVO.DataAuth;
    using CYVIVO.DataTrace.Business.Common;
    using Elsa.Services.Models;
    using WorkOrderState = CYVIVO.Core.WorkOrders.WorkOrderState;

    /// <summary>
    /// 成品入库表控制器
    /// </summary>
    public class DataTraceProductStorageInController : DomainController
    {
        /// <summary>
        /// 判断工单的拉取是否完成
        /// </summary>
        /// <param name="traceMainDataId"></param>
        public virtual bool IsSyncFinished(double traceMainDataId)
        {
            var context = AppRuntime.Service.Resolve<TraceMainDataController>().GetTraceMainDataContext(traceMainDataId);
            // The context must hold a WorkOrderId entry; a missing key leaves woIdObj null, which
            // is reported as a validation error.
            context.TryGetValue("WorkOrderId", out var woIdObj);
            if (woIdObj == null)
            {
                throw new ValidationException("获取工单ID失败".L10N());
            }

            var woId = Convert.ToDouble(woIdObj);
            // All reads below happen inside DataAuths.LoadAll(), and the using block disposes that
            // scope on every return path.
            using (DataAuths.LoadAll())
            {
                var wo = RF.GetById<WorkOrder>(woId);
                if (wo == null)
                {
                    throw new ValidationException("工单不存在");
                }

                if (wo.State != WorkOrderState.Completed)
                {
                    return false;
                }

                //判断栈板 指令是否还存在未入库的情况
                var productController = AppRuntime.Service.Resolve<ProductStorageController>();
                // Any barcode still returned by GetToStoreBarcode(woId) also means the sync is not
                // finished.
                var existsBarcode = productController.GetToStoreBarcode(woId)
                    .IsNotEmpty();
                if (existsBarcode)
                {
                    return false;
                }

                //比较入库量与工单的完成量
                var finishQty = wo.FinishQty;
                var barcodes = this.Query<DataTraceProductStorageInBarcode>()
                    .Where(p => p.TraceMainDataId == traceMainDataId)
                    .ToList();
                // The sync counts as finished only when saved rows exist and three numbers agree:
                // the saved rows, the count from GetToStoreBarcode(woId, true) and FinishQty. For
                // example, 10, 10 and 10 returns true, while 10, 10 and 12 falls through to false.
                if (barcodes.IsNotEmpty())
                {
                    var barcodesCount = barcodes.Count;
                    var storageCount = productController.GetToStoreBarcode(woId, true).Count;
                    if (barcodesCount == storageCount && barcodesCount == finishQty)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// 获取追溯主数据关联的成品入库数据集
        /// </summary>
        /// <param name="mainDataId"></param>
        /// <returns></returns>
        public virtual EntityList<DataTraceProductStorageInBarcode> GetDataTraceProductStorageInsByMainData(double mainDataId)
        {
            // An unknown main data id yields an empty list, and view properties are eager-loaded
            // with the rows.
            return this.Query<DataTraceProductStorageInBarcode>()
                .Where(p => p.TraceMainDataId == mainDataId)
                .ToList(eagerLoading: new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 保存成品入库数据
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="mainData"></param>
        public virtual void SyncDataTraceProductStorage(ProductInWarehouseMsg msg, TraceMainData mainData)
        {
            //获取已经拉取的数据
            var draceBarcodes = GetDataTraceProductStorageInsByMainData(mainData.Id);

            //获取入库相关单据
            var bill = GetInStorageBill(msg);

            //获取已拉取的指令ID
            var srcDraceBarcodeIds = draceBarcodes.Select(p => p.BarcodeId)
            .ToList();

            //获取要拉取的指令ID
            var toSyncBarcodeIds = msg.ToStorageBarcodeIds.Except(srcDraceBarcodeIds)
                .ToList();

            //获取拉取数据
            var toSyncProducts = GetToSyncProducts(msg.WorkOrderId, toSyncBarcodeIds);

            //不审核，不入库的入库，直接拉取
            var toSaveList = new EntityList<DataTraceProductStorageInBarcode>();
            // Except removes ids that are already saved, and repeated ids, from
            // msg.ToStorageBarcodeIds. For example, message ids 1, 2 and 3 with 2 already saved
            // fetch only 1 and 3, so a resent message adds no duplicate rows.
            if (toSyncProducts != null)
            {
                toSyncProducts.ForEach(barcode =>
                {
                    // The item, bill and audit fields come from the bill and are the same on every
                    // new row, while Barcode, Qty and BarcodeId come from each ToStorageBarcode.
                    var entity = new DataTraceProductStorageInBarcode
                    {
                        ItemCode = bill.ItemCode,
                        ItemName = bill.ItemName,
                        InStorageBillNo = bill.No,
                        BillCreateDate = bill.CreateDate,
                        WorkOrderNo = bill.WorkOrderNo,
                        ItemSpec = bill.SpecificationModel,

                        Barcode = barcode.Barcode,
                        Qty = barcode.Qty,

                        BarcodeId = barcode.Id,
                        TraceMainDataId = mainData.Id,

                        SrcCreateBy = bill.CreateBy,
                        SrcCreateDate = bill.CreateDate,
                        SrcUpdateBy = bill.UpdateBy,
                        SrcUpdateDate = bill.UpdateDate,
                    };
                    toSaveList.Add(entity);
                });
            }

            // All new rows are saved in one call after the loop; when nothing is new, the list
            // passed is empty.
            RepositoryFactory.Save(toSaveList);
        }

        /// <summary>
        /// 获取要入库的指令
        /// </summary>
        /// <param name="woId"></param>
        /// <param name="barcodeIds"></param>
        /// <returns></returns>
        private EntityList<ToStorageBarcode> GetToSyncProducts(
            double woId,
            List<double> barcodeIds)
        {
            // The callback selects the ToStorageBarcode rows of this work order whose Id is in the
            // ids it receives, and the SplitContains result is returned as is.
            return barcodeIds.SplitContains((ids) =>
            {
                return this.Query<ToStorageBarcode>()
                    .Where(p => p.StorageWorkOrderId == woId && ids.Contains(p.Id))
                    .ToList();
            });
        }

        /// <summary>
        /// 获取入库相关单据
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public virtual InStorageBill GetInStorageBill(ProductInWarehouseMsg msg)
        {
            return this.Query<InStorageBill>()
                .Where(p => p.Id == msg.BillId)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
