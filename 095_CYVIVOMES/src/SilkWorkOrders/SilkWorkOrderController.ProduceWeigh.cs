/*
 * Records a production weighing for an item label inside one MES transaction. It writes to the
 * label row and reloads it, rejects canceled labels, derives a net weight from gross, tare and a
 * water deduction, and saves the weights on the label. ProduceWeigh then adds the net weight to
 * the production note's finished quantity and routes by business type to product-in,
 * material-return or cost-center-in posting. It also updates grass-silk inspection records,
 * deducts formula sub-components and may write back a feed record. CRProduceWeigh takes a shorter
 * path with no note, no water deduction and only a material return.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using CSRedis;
using Newtonsoft.Json.Linq;
using NPOI.SS.Formula.Functions;
using IronPython.Runtime.Operations;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Equipments;
using CYVIVO.EventMessages.PQC;
using CYVIVO.Inventory;
using CYVIVO.Items;
using CYVIVO.LES;
using CYVIVO.Logging;
using CYVIVO.MES.ProductFeedRecords;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.SilkWorkOrders.Datas;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.WMS;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Shipment;

namespace CYVIVO.MES.SilkWorkOrders
{
    public partial class SilkWorkOrderController : DomainController
    {
        #region 生产称重

        /// <summary>
        /// 生产称重
        /// </summary>
        /// <param name="itemLabel"></param>
        /// <param name="data"></param>
        /// <param name="StorageWarehouseId"></param>
        /// <returns></returns>
        public virtual (ItemLabel itemLabel, string VolumeSumQty) ProduceWeigh(ItemLabel itemLabel, SubmitLabelData data, double? StorageWarehouseId)
        {
            // The gross scale reading. It is kept in a local because data.ReportQty is overwritten
            // with the net weight for product-report labels further down.
            decimal reportQty = data.ReportQty;
            // Declared outside the try so the PDA volume check after the transaction can still
            // read it.
            ProductionNote productionNote = null;
            try
            {
                // Every throw before ts.Complete() leaves the scope uncompleted, so the label,
                // note, posting and feed-record writes below commit together or not at all.
                using (var ts = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
                {
                    // Updating the row before reading it makes this transaction write to the label
                    // first. The reload below then sees state that a concurrent submit of the same
                    // label cannot change until this one ends.
                    DB.Update<ItemLabel>()
                         .Where(p => p.Id == itemLabel.Id)
                         .Set(p => p.UpdateDate, DateTime.Now)
                         .Execute();

                    // The caller's instance is replaced here, so every later check uses database
                    // state, including view properties such as PrimaryNameView.
                    itemLabel = RF.GetById<ItemLabel>(itemLabel.Id, new EagerLoadOptions().LoadWithViewProperty());
                    if (itemLabel.LabelStatus == LabelStatus.Canceled)
                        throw new ValidationException("物料标签[{0}]已作废，重新扫描新标签。".L10nFormat(itemLabel.Label));
                    // A label without a work order is looked up with work order id 0.
                    var silkOrder = GetSilkWOProdNote(itemLabel.WorkOrderId.GetValueOrDefault(), itemLabel.ProductionNoteNo);

                    // Gives a specific message for product-report labels and non-opening feed
                    // labels. Any other label without a silk order still stops at the next check,
                    // because productionNote is then null.
                    if (silkOrder == null && (itemLabel.BusinessType == ItemLabelBusinessType.ProdReport || (itemLabel.IsOpening.GetValueOrDefault() != YesNo.Yes && itemLabel.BusinessType == ItemLabelBusinessType.Feed)))//开台投料没有生产通知单
                        throw new ValidationException("物料标签找不到对应的草丝生产通知单信息[工单ID：{0},通知单号:{1}]。".L10nFormat(
                            itemLabel.WorkOrderId, itemLabel.ProductionNoteNo));
                    productionNote = silkOrder?.ProductionNote;
                    if (productionNote == null)
                        throw new ValidationException("通知单信息不存在，不能提交。".L10N());

                    //检验结果校验
                    if (!itemLabel.InspectionResult.HasValue && itemLabel.BusinessType.Belongs(ItemLabelBusinessType.ProdReport, ItemLabelBusinessType.Feed))
                    {
                        // The inventory org is read on the calling thread and captured for the
                        // background task. That task is not awaited, runs outside the transaction,
                        // and the exception below is thrown at once.
                        var invOrg = AppRuntime.InvOrg;
                        Task.Run(() =>
                        {
                            AppRuntime.Exec(() => GetInvService().CheckItemInspectionNeed(invOrg, itemLabel.ItemId, "草本", null, true));
                        });

                        throw new ValidationException("物料标签[{0}]没有检验结果，不能提交。".L10nFormat(itemLabel.Label));
                    }

                    //获取丝材容差水量
                    decimal toleranceWaterQty = 0;
                    decimal netWeight = 0;
                    bool isStrengthWater = false;
                    var glueType = itemLabel.GlueType;
                    // The strength-water rule applies only to twisting and cutting processes,
                    // labels flagged for it, and a glue type that is set and not the localized
                    // "none" value.
                    if ((productionNote.Process.PrimaryName == ProcessNameEnum.SilkTwisting || productionNote.Process.PrimaryName == ProcessNameEnum.SilkCuting) && itemLabel.IsStrengthWater == YesNo.Yes && !glueType.IsNullOrEmpty() && glueType != "无".L10N())
                        isStrengthWater = true;
                    if (isStrengthWater)
                    {
                        toleranceWaterQty = GetStrengthBuckleWaterQty(itemLabel);//加强扣水容差
                        // The returned value is a percentage of gross minus tare. For example,
                        // gross 105, tare 5 and 2 give a deduction of 100 × 0.02 = 2.
                        toleranceWaterQty = (reportQty - (itemLabel.TareWeight ?? 0)) * (toleranceWaterQty / 100);
                    }
                    else
                    {

                        //非加强
                        if (productionNote.PrimaryName == ProcessNameEnum.AgingProcess)
                        {
                            // In aging, water is deducted only when the note sprays water;
                            // otherwise the deduction is 0.
                            toleranceWaterQty = productionNote.IsSprayWater ? GetBuckleWaterQty(itemLabel) : 0m;
                        }
                        else
                        {
                            toleranceWaterQty = GetBuckleWaterQty(itemLabel);//扣水
                        }
                        // Scales the deduction by layer count, capped at 4 layers, then floors it.
                        // For example, 10 with LayerQty 2 gives floor(10 × 2 / 4) = 5, and
                        // LayerQty 6 counts as 4 and gives 10.
                        toleranceWaterQty = Math.Floor(toleranceWaterQty * (itemLabel.LayerQty > 4 ? 4 : itemLabel.LayerQty) / 4);
                    }

                    netWeight = (reportQty - (itemLabel.TareWeight ?? 0)) - toleranceWaterQty;
                    if(itemLabel.PrimaryNameView == ProcessNameEnum.Dregs)
                    {
                        // Dregs are always rounded down, so 97.9 becomes 97.
                        netWeight = Math.Floor(netWeight);
                    }
                    else
                    {
                        // Decimal Math.Round defaults to round-half-to-even: 97.5 becomes 98 and
                        // 96.5 becomes 96.
                        netWeight = Math.Round(netWeight);
                    }

                    // Also rejects a tare plus deduction at or above the gross reading.
                    if (netWeight <= 0)
                        throw new ValidationException("称重数据错误，请重新称重确认。".L10N());

                    // Qty is stored equal to the net weight, so later postings work on net
                    // quantity.
                    var upd = DB.Update<ItemLabel>()
                        .Where(p => p.Id == itemLabel.Id)
                        .Set(p => p.GrossWeight, reportQty)
                        .Set(p => p.NetWeight, netWeight)
                        .Set(p => p.IsAutoWeight, data.IsAutoWeight)
                        .Set(p => p.BuckleWaterWeight, toleranceWaterQty)
                        .Set(p => p.Qty, netWeight);

                    // Without a warehouse id, the label keeps its current warehouse.
                    if (StorageWarehouseId.HasValue)//扫描会直接更新库位
                        upd.Set(p => p.WarehouseId, StorageWarehouseId);

                    upd.Execute();

                    // Mirrors the written values onto the returned instance so the caller sees
                    // them without another read.
                    itemLabel.GrossWeight = reportQty;
                    itemLabel.NetWeight = netWeight;
                    itemLabel.Qty = netWeight;
                    itemLabel.IsAutoWeight = data.IsAutoWeight;
                    itemLabel.WarehouseId = StorageWarehouseId.HasValue ? StorageWarehouseId : itemLabel.WarehouseId;
                    itemLabel.MarkSaved();

                    if (!itemLabel.BusinessType.Belongs(ItemLabelBusinessType.CostCenterIn, ItemLabelBusinessType.Feed))
                    {
                        // The increment is done in SQL as FinishQty + netWeight, not read and
                        // written back, so it adds to whatever value the row holds.
                        DB.Update<ProductionNote>()
                         .Where(p => p.Id == productionNote.Id)
                         .Set(p => p.FinishQty, p => p.FinishQty + netWeight)
                         .Execute();//更新通知单完成数
                    }


                    var item = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemLabel.ItemId, new EagerLoadOptions().LoadWithViewProperty());
                    // Feed labels whose items are not serial-numbered and whose MRP person is not
                    // "B03" commit here. They skip posting, inspection updates, deduction,
                    // feed-record write-back and the PDA volume check.
                    if ((item.IsSerialNumber == null || item.IsSerialNumber == false) && itemLabel.Item.MrpPerson != "B03" && itemLabel.BusinessType == ItemLabelBusinessType.Feed)
                    {
                        //提交事务
                        ts.Complete();

                        return (itemLabel, string.Empty);
                    }


                    // A business type not listed here posts nothing but still continues to the
                    // steps below.
                    switch (itemLabel.BusinessType)
                    {
                        case ItemLabelBusinessType.ProdReport:
                            // Product-in receives the net weight through data, and this also
                            // changes what ExecDeductFeeds receives below.
                            data.ReportQty = netWeight;
                            ProduceWeighProductIn(itemLabel, data, silkOrder);
                            break;
                        case ItemLabelBusinessType.Feed:
                            ProduceWeighMaterialReturn(itemLabel, silkOrder, netWeight);
                            break;
                        case ItemLabelBusinessType.CostCenterIn:
                            ProduceWeighCostCenterIn(itemLabel);
                            break;
                    }

                    if (itemLabel.BusinessType != ItemLabelBusinessType.CostCenterIn)
                    {
                        // Both inspection records get the net weight for every business type
                        // except cost-center-in.
                        AppRuntime.Service.Resolve<IGrassSilkInsp>().UpdateGrassSilkBillInsp(itemLabel.Label, netWeight);
                        AppRuntime.Service.Resolve<IGrassSilkInsp>().UpdateGrassSilk(itemLabel.Label, netWeight);
                    }
                    // data.ReportQty is the net weight here for product-report labels, but still
                    // the gross reading for other types.
                    if (silkOrder != null)
                        ExecDeductFeeds(silkOrder, data.ReportQty);//消耗配方扣子件

                    //生产退料如果明确为大生产工序退料，则映射回填投料记录退料数
                    if (itemLabel.BusinessType == ItemLabelBusinessType.Feed
                        && (itemLabel.ReturnProcess?.PrimaryName == ProcessNameEnum.Extrusion || itemLabel.ReturnProcess?.PrimaryName == ProcessNameEnum.SilkCuting))
                    {
                        // Both a return note number and a return work order are needed to locate
                        // the matching feed record.
                        var isrn = itemLabel.ReturnProdNoteNo != "" && itemLabel.ReturnWorkOrderId.HasValue;
                        if (isrn && itemLabel.ReturnProcessId.HasValue)
                        {
                            var productFeedRecord = Query<ProductFeedRecord>().Where(p => p.ProductionNote.No == itemLabel.ReturnProdNoteNo &&
                            p.ProductionNote.ProcessId == itemLabel.ReturnProcessId && p.WorkOrderId == itemLabel.ReturnWorkOrderId && p.ComponentId == itemLabel.ItemId).FirstOrDefault();
                            // Moves the net weight from fed to returned only when enough was fed.
                            // With TrueFeedQty 50 and net 30, it becomes 20 and ReturnQty grows by
                            // 30. With net 60, the record is left unchanged and no error is
                            // raised.
                            if (productFeedRecord != null && productFeedRecord.TrueFeedQty >= netWeight)
                            {
                                //投料记录数
                                DB.Update<ProductFeedRecord>()
                                .Where(p => p.Id == productFeedRecord.Id)
                                .Set(p => p.ReturnQty, p => p.ReturnQty + netWeight).Set(p => p.TrueFeedQty, p => p.TrueFeedQty - netWeight).Execute();
                            }
                        }
                    }
                    else
                    {
                        // Runs for every label that is not a feed return to extrusion or silk
                        // cutting, including feed labels returned to other processes.
                        AdjustAsnInvTransactionDate(itemLabel, null, false);
                    }


                    //提交事务
                    ts.Complete();
                }
            }
            catch (Exception ex)
            {
                // Logs the failure, then the bare throw rethrows the original exception with its
                // stack trace.
                var log = LogManager.GetLogger("error_logger");
                log.Error("生产称重报错：", ex);
                throw;
            }

            var vsumQty = string.Empty;
            // Runs only after the transaction has committed and only for handheld submissions, so
            // a failure here does not undo the weighing.
            if (data.IsFromPda)//手持机，投料提交成功后后再判断标签数量总和是否已领料
                vsumQty = ValidateVolumeSumQty(itemLabel, productionNote, true);

            return (itemLabel, vsumQty);
        }

        /// <summary>
        /// 开台辅料申请标签退回切丝、细丝投料工序的称重：这类标签没有生产通知单，不扣水，
        /// 净重为毛重减皮重，称重后按生产退料入退料工序的线边仓
        /// </summary>
        public virtual (ItemLabel itemLabel, string VolumeSumQty) CRProduceWeigh(ItemLabel itemLabel, SubmitLabelData data, double? StorageWarehouseId)
        {
            // Used directly as gross weight. There is no note lookup, inspection check or water
            // deduction on this path.
            decimal reportQty = data.ReportQty;
            using (var ts = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                // Locks the label row first, as ProduceWeigh does, so a second submit waits.
                DB.Update<ItemLabel>().Where(p => p.Id == itemLabel.Id).Set(p => p.UpdateDate, DateTime.Now).Execute();
                itemLabel = RF.GetById<ItemLabel>(itemLabel.Id, new EagerLoadOptions().LoadWithViewProperty());
                if (itemLabel.LabelStatus == LabelStatus.Canceled)
                    throw new ValidationException("物料标签[{0}]已作废，重新扫描新标签。".L10nFormat(itemLabel.Label));

                // Uses the same half-to-even rounding as the non-dregs branch above; 12.5 becomes
                // 12.
                var netWeight = Math.Round(reportQty - (itemLabel.TareWeight ?? 0));
                if (netWeight <= 0)
                    throw new ValidationException("称重数据错误，请重新称重确认。".L10N());

                var upd = DB.Update<ItemLabel>()
                    .Where(p => p.Id == itemLabel.Id)
                    .Set(p => p.GrossWeight, reportQty)
                    .Set(p => p.NetWeight, netWeight)
                    .Set(p => p.IsAutoWeight, data.IsAutoWeight)
                    .Set(p => p.BuckleWaterWeight, 0m)
                    .Set(p => p.Qty, netWeight);
                if (StorageWarehouseId.HasValue)
                    upd.Set(p => p.WarehouseId, StorageWarehouseId);
                upd.Execute();

                itemLabel.GrossWeight = reportQty;
                itemLabel.NetWeight = netWeight;
                itemLabel.Qty = netWeight;
                itemLabel.IsAutoWeight = data.IsAutoWeight;
                itemLabel.WarehouseId = StorageWarehouseId.HasValue ? StorageWarehouseId : itemLabel.WarehouseId;
                itemLabel.MarkSaved();

                // Passes no silk order, and no production note finished quantity is updated on
                // this path.
                ProduceWeighMaterialReturn(itemLabel, null, netWeight);
                ts.Complete();
            }
            // Always returns an empty volume string, because the PDA volume check is not run here.
            return (itemLabel, string.Empty);
        }
        #endregion
    }
}
