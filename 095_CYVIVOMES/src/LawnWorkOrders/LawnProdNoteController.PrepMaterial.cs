/*
 * Provides the lawn-specific queries and the material-preparation step for production notes.
 * GetProductionWorkOrders maps a volume serial number to the work order details of its volume.
 * PrepMtlLawnProdNote marks a note as prepared and builds its material bill inside one MES
 * transaction. GetPrepMtlLawnProdNoteDtls and GetPrepMtlLawnProdNoteDtlsN group a note's work
 * order details by work order, scale each kept BOM line by area over plan quantity, and merge the
 * lines per item. The first of the two also adds issued quantities from material bill details and
 * feed quantities from GetFeedRecordDetails, which fills quality state from item labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.MES.LawnProdNotes;
using CYVIVO.Items;
using CYVIVO.MES.LawnWorkOrders.ViewModels;
using CYVIVO.MES.MaterialStocks;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionNotes.ProductNoteBatchs;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.MES.ProductFeedRecords;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Packages.ItemLabels;
using Ins = CYVIVO.Data.Transaction;
using CYVIVO.Data;
using System.Data;
using CYVIVO.MES.LawnWorkOrders.ViewModels;
using CYVIVO.MES.MaterialStocks;
using CYVIVO.MES.ProductionVolumes;

namespace CYVIVO.MES.LawnWorkOrders
{
    /// <summary>生产通知单 草皮</summary>
    public partial class LawnProdNoteController : DomainController, ILawnProdNote
    {
        #region 查询

        /// <summary>产量流水号 获取工单 草皮专用</summary>
        /// <param name="strVolumeNoSortie">产量流水号</param>
        public virtual EntityList<ProductionWorkOrderDtl> GetProductionWorkOrders(string prodNoteNo, string strVolumeNoSortie)
        {
            // The serial must belong to this note, and only the first match is used; when none
            // matches the caller gets null rather than an empty list.
            VolumeNoSortie tmpVol = this.Query<VolumeNoSortie>().Where(p => p.ProductionNote.No == prodNoteNo && p.No == strVolumeNoSortie).FirstOrDefault();
            if (tmpVol == null)
                return null;
            // Matching is by the serial's VolumeNo on the same note, so every work order detail of
            // that volume is returned, not only those tied to the one serial.
            EntityList<ProductionWorkOrderDtl> data = this.Query<ProductionWorkOrderDtl>().Where(n => n.ProductionVolume.VolumeNo == tmpVol.Volume.VolumeNo && n.ProductionVolume.ProductionNote.No == prodNoteNo)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            return data;
        }

        #endregion

        #region 备料生产通知单

        /// <summary>备料生产通知单, 包括生成领料单</summary>
        public virtual void PrepMtlLawnProdNote(PrepMtlLawnProdNoteViewModel vm)
        {
            // This single id drives the timestamp update, the reload and the state update below.
            double originalProdNoteId = vm.ProdNoteId;

            // The timestamp update, state change and bill creation share this MES transaction and
            // reach Complete only if none of the steps before it throws.
            using (Ins.SingleTransactionScope tsl = DbAccesserFactory.TransactionScope("MES"))
            {
                // 更新时间戳
                DB.Update<ProductionNote>().Where(p => p.Id == originalProdNoteId).Set(p => p.UpdateDate, DateTime.Now).Execute();

                // The note is read after the timestamp update, so a missing id still runs an
                // update that matches no row before this check throws.
                ProductionNote noPrepProdNote = Query<ProductionNote>().Where(p => p.Id == originalProdNoteId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());

                if (noPrepProdNote == null)
                    throw new ValidationException("没有找到Id为[{0}]的生产通知单".L10nFormat(originalProdNoteId));

                // Sample-order notes are rejected before any state change, so they never get
                // PreItemState Complete or a material bill.
                if (noPrepProdNote.IsSampleOrderNew == YesNo.Yes)
                    throw new ValidationException("样品订单{0}]的生产通知单，无需备料".L10nFormat(originalProdNoteId));

                // The state is written to the database only; the loaded noPrepProdNote still holds
                // the PreItemState read above when it is passed to the batch and bill calls.
                DB.Update<ProductionNote>().Where(p => p.Id == originalProdNoteId)
                 .Set(p => p.PreItemState, PrepareItemState.Complete)
                 .Execute();

                //检验通过，取得指派批次
                EntityList<ProductNoteBatch> appointBatchs = Resolve<LawnProdNoteController>().GetNoRepealProdAppointBatches(noPrepProdNote);

                //生成领料单
                Resolve<MaterialBillController>().CreateLawnMaterialBill(noPrepProdNote, vm, appointBatchs);

                // Reached only when batch lookup and bill creation both return without throwing.
                tsl.Complete();
            }
        }

        /// <summary>备料生产通知单的生产主计划，工单BOM草皮专用，合并生产通知单下的工单，物料加汇总子单位需求量</summary>
        /// <param name="noteId">生产通知单ID</param>
        public virtual EntityList<PrepMtlLawnProdNoteDtlViewModel> GetPrepMtlLawnProdNoteDtls(double noteId)
        {
            ProductionNote productionNote = Query<ProductionNote>().Where(p => p.Id == noteId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());

            if (productionNote == null)
                throw new ValidationException("没有找到Id为[{0}]的生产通知单".L10nFormat(noteId));

            // Ids are nullable, so a volume entry without a production volume contributes a null
            // id to the lookup.
            List<double?> tmpPrdVolumeIds = productionNote.VolumeList.Select(x => x.ProductionVolumeId).ToList();
            // Eager-loads work order, product, BOM and BOM item so the loop below reads them from
            // memory.
            EntityList<ProductionWorkOrderDtl> tmpProductWorkOrderDtls = tmpPrdVolumeIds.SplitContains(splitIds =>
            {
                return Query<ProductionWorkOrderDtl>()
                    .Where(p => splitIds.Contains(p.ProductionVolumeId))
                    .ToList(null, new EagerLoadOptions().LoadWith(ProductionWorkOrderDtl.WorkOrderProperty).LoadWith(WorkOrder.ProductProperty).LoadWith(WorkOrder.BomListProperty).LoadWith(WorkOrderBom.ItemProperty)
                    );
            });
            // A note whose volumes have no work order details cannot be planned, so it fails here
            // instead of returning an empty plan.
            if (tmpProductWorkOrderDtls.Count is 0)
                throw new ValidationException("生产通知单[{0}]找不到工单".L10nFormat(productionNote.No));

            // One entry per work order with its detail areas summed; e.g. two details of one work
            // order with Area 30 and 20 give Area 50. The query is deferred and is evaluated again
            // at each enumeration.
            var tmpWoList = tmpProductWorkOrderDtls.GroupBy(p => p.WorkOrderId).Select(p => new { WorkOrder = p.First().WorkOrder, Area = p.Sum(x => x.Area) });
            // Includes items of deleted or filtered-out BOM lines; the list only narrows the bill
            // detail query.
            var tmpItemIds = tmpWoList.SelectMany(p => p.WorkOrder.BomList).Select(p => p.ItemId).Distinct().ToList();

            //实发数量，用以记录过磅数或计量的备料记录
            EntityList<MaterialBillDetail> billDtls = tmpItemIds.SplitContains(splitItemIds =>
            {
                // Only bill details of this note's material bills count toward issued quantity.
                return Query<MaterialBillDetail>()
              .Where(p => p.MaterialBill.ProductionNoteId == noteId && splitItemIds.Contains(p.ItemId))
              .Select(p => new { ITEM_ID = p.ItemId, ISSUED_QTY = p.IssuedQty })
              .ToList();
            });

            //生产记录数
            EntityList<FeedRecordDetail> feedRecordDetailList = GetFeedRecordDetails(noteId);

            // Holds one row per item id; later work orders add to an existing row instead of
            // adding a new one.
            EntityList<PrepMtlLawnProdNoteDtlViewModel> datas = new EntityList<PrepMtlLawnProdNoteDtlViewModel>(); //主计划
            foreach (var wo in tmpWoList)
            {
                WorkOrder tmpWorkOrder = wo.WorkOrder;
                // CliqueQty is cast to int, so any fraction is dropped; a product or CliqueQty
                // that is null gives null.
                var reqGroupQty = tmpWorkOrder.Product?.CliqueQty == null ? (int?)null : (int)tmpWorkOrder.Product.CliqueQty.Value;//工单下产品的组装信息
                decimal tmpArea = wo.Area;
                decimal tmpPlanQty = tmpWorkOrder.PlanQty;

                // Only live BOM lines with a positive requirement and an MRP person starting with
                // "B" are kept, which covers blankets and pads. An item with no MrpPerson is
                // left out.
                List<WorkOrderBom> tmpBomList = tmpWorkOrder.BomList.Where(p => p.RequireQty > decimal.Zero && p.Item.MrpPerson != null && p.Item.MrpPerson.StartsWith("B") && !p.IsDelete).ToList(); //毯子、垫片
                tmpBomList.ForEach(bom =>
                {
                    // Area times the BOM requirement per planned unit, rounded to 2 places per
                    // work order; e.g. Area 50, RequireQty 12, PlanQty 100 gives 6.00. A PlanQty
                    // of zero throws DivideByZeroException.
                    var tmpReqQty = Math.Round(tmpArea * (bom.RequireQty / tmpPlanQty), 2);    //需求数量（工单母单位数量/工单数量）*子阶BOM,保留2位
                    // Linear search over the rows built so far, so the same item under several
                    // work orders merges here.
                    PrepMtlLawnProdNoteDtlViewModel exsitBom = datas.FirstOrDefault(p => p.ItemId == bom.ItemId);
                    // Issued and feed quantities are note-wide totals per item, so they are
                    // computed only when the item is first seen and never added again.
                    if (exsitBom == null)
                    {
                        //实发
                        decimal tmpItemIssuedQty = billDtls.Where(p => p.ItemId == bom.ItemId).Sum(p => p.IssuedQty);

                        //记录物料的生产个数
                        decimal tmpFeedRecordQty = feedRecordDetailList.Where(p => p.ProductId == bom.ItemId).Sum(p => p.Qty);
                        //数据集合
                        datas.Add(new PrepMtlLawnProdNoteDtlViewModel
                        {
                            ItemId = bom.ItemId,
                            ItemCode = bom.Item.Code,
                            ItemName = bom.Item.Name,
                            MrpPerson = bom.Item.MrpPerson,
                            Color = bom.Item.Color,
                            RequireQty = tmpReqQty, //需求数量（工单母单位数量/工单数量）*子阶BOM,保留2位
                            IssuedQty = tmpItemIssuedQty, //累计实发量
                            ReqGroupQty = reqGroupQty, //组装数
                            FeedRecordQty = tmpFeedRecordQty//生产记录
                        });
                    }
                    else
                    {
                        // Each work order's rounded share is added, e.g. 6.00 then 3.33 gives
                        // 9.33.
                        exsitBom.RequireQty += tmpReqQty;
                        //需求组装数取最大值
                        if (null != reqGroupQty) exsitBom.ReqGroupQty = exsitBom.ReqGroupQty == null ? reqGroupQty.Value : Math.Max(exsitBom.ReqGroupQty.Value, reqGroupQty.Value);
                    }
                });
            }
            // An empty list is returned when no BOM line passes the filter.
            return datas;

        }


        /// <summary>通过生产通知单Id查询生产记录明细（按标签带出质量状态）</summary>
        /// <param name="noteId">生产通知单ID</param>
        public virtual EntityList<FeedRecordDetail> GetFeedRecordDetails(double noteId)
        {
            // Both lists start empty, so an unknown note id or a note without feed records yields
            // an empty list.
            EntityList<FeedRecordDetail> feedRecordDetailList = new EntityList<FeedRecordDetail>();
            EntityList<ItemLabel> itemLabelList = new EntityList<ItemLabel>();
            ProductionNote productionNote = Query<ProductionNote>().Where(p => p.Id == noteId).FirstOrDefault();
            if (productionNote != null)
            {
                //生产记录
                var productFeedRecordIds = Query<ProductFeedRecord>().Where(p => p.ProductionNoteId == productionNote.Id).ToList().Select(p => p.Id).Distinct().ToList();
                // Skips the detail query when the note has no feed records.
                if (productFeedRecordIds.Count > 0)
                {
                    // All details of the note's feed records are loaded in one query with view
                    // properties.
                    var tmpList = Query<FeedRecordDetail>().Where(x => productFeedRecordIds.Contains(x.ProductFeedRecordId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                    if (tmpList != null)
                    {
                        feedRecordDetailList.AddRange(tmpList);
                        feedRecordDetailList.MarkSaved();
                    }
                }
            }
            // Label numbers are deduplicated so each label is fetched once.
            var labelNos = feedRecordDetailList.Select(p => p.LabelNo).Distinct().ToList();
            if (labelNos.Count > 0)
            {
                itemLabelList = Query<ItemLabel>().Where(p => labelNos.Contains(p.Label)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            }
            foreach (var item in feedRecordDetailList)
            {
                // Several details can share a label; each gets the first label with that number.
                var itemLabel = itemLabelList.Where(p => p.Label == item.LabelNo).FirstOrDefault();
                if (itemLabel != null)
                {
                    // The code is null when the label has no production usage plan; details
                    // without a matching label keep their own quality fields.
                    item.QualityStateCode = itemLabel.ProductionUsagePlan?.Code;
                    item.QualityState = itemLabel.ProductionScheme;

                }
            }
            // The returned details carry their quality state filled in from the labels.
            return feedRecordDetailList;
        }

        /// <summary>备料生产通知单的生产主计划，工单BOM草皮专用，合并生产通知单下的工单，物料加汇总子单位需求量</summary>
        /// <param name="noteId">生产通知单ID</param>
        public virtual EntityList<PrepMtlLawnProdNoteDtlViewModel> GetPrepMtlLawnProdNoteDtlsN(double noteId)
        {
            // Same lookup and work order grouping as GetPrepMtlLawnProdNoteDtls, without issued or
            // feed quantities.
            ProductionNote productionNote = Query<ProductionNote>().Where(p => p.Id == noteId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());

            if (productionNote == null)
                throw new ValidationException("没有找到Id为[{0}]的生产通知单".L10nFormat(noteId));

            List<double?> tmpPrdVolumeIds = productionNote.VolumeList.Select(x => x.ProductionVolumeId).ToList();
            EntityList<ProductionWorkOrderDtl> tmpProductWorkOrderDtls = tmpPrdVolumeIds.SplitContains(splitIds =>
            {
                return Query<ProductionWorkOrderDtl>()
                    .Where(p => splitIds.Contains(p.ProductionVolumeId))
                    .ToList(null, new EagerLoadOptions().LoadWith(ProductionWorkOrderDtl.WorkOrderProperty).LoadWith(WorkOrder.ProductProperty).LoadWith(WorkOrder.BomListProperty).LoadWith(WorkOrderBom.ItemProperty)
                    );
            });
            if (tmpProductWorkOrderDtls.Count is 0)
                throw new ValidationException("生产通知单[{0}]找不到工单".L10nFormat(productionNote.No));
            // Per work order, the areas of its details are summed as above.
            var tmpWoList = tmpProductWorkOrderDtls.GroupBy(p => p.WorkOrderId).Select(p => new { WorkOrder = p.First().WorkOrder, Area = p.Sum(x => x.Area) });

            EntityList<PrepMtlLawnProdNoteDtlViewModel> datas = new EntityList<PrepMtlLawnProdNoteDtlViewModel>();
            foreach (var wo in tmpWoList)
            {
                WorkOrder tmpWorkOrder = wo.WorkOrder;
                // Groups whose work order did not load are skipped here, unlike
                // GetPrepMtlLawnProdNoteDtls.
                if (tmpWorkOrder != null)
                {
                    var reqGroupQty = tmpWorkOrder.Product?.CliqueQty == null ? (int?)null : (int)tmpWorkOrder.Product.CliqueQty.Value;//工单下产品的组装信息
                    decimal tmpArea = wo.Area;
                    decimal tmpPlanQty = tmpWorkOrder.PlanQty;

                    List<WorkOrderBom> tmpBomList = tmpWorkOrder.BomList.Where(p => p.RequireQty > decimal.Zero && p.Item.MrpPerson != null && p.Item.MrpPerson.StartsWith("B") && !p.IsDelete).ToList(); //毯子、垫片
                    tmpBomList.ForEach(bom =>
                    {
                        // Same per-work-order scaling and rounding as GetPrepMtlLawnProdNoteDtls.
                        var tmpReqQty = Math.Round(tmpArea * (bom.RequireQty / tmpPlanQty), 2);    //需求数量（工单母单位数量/工单数量）*子阶BOM,保留2位

                        PrepMtlLawnProdNoteDtlViewModel exsitBom = datas.FirstOrDefault(p => p.ItemId == bom.ItemId);
                        if (exsitBom == null)
                        {
                            // ReqGroupQty is not set on a new row, so it is filled only when a
                            // later work order with a group quantity merges into the same item.
                            datas.Add(new PrepMtlLawnProdNoteDtlViewModel
                            {
                                ItemId = bom.ItemId,
                                ItemCode = bom.Item.Code,
                                ItemName = bom.Item.Name,
                                MrpPerson = bom.Item.MrpPerson,
                                Color = bom.Item.Color,
                                RequireQty = tmpReqQty //需求数量（工单母单位数量/工单数量）*子阶BOM,保留2位
                            });
                        }
                        else
                        {
                            // Rounded shares from each work order are summed per item.
                            exsitBom.RequireQty += tmpReqQty;
                            //需求组装数取最大值
                            if (null != reqGroupQty)
                                exsitBom.ReqGroupQty = exsitBom.ReqGroupQty == null ? reqGroupQty.Value : Math.Max(exsitBom.ReqGroupQty.Value, reqGroupQty.Value);
                        }
                    });
                }
            }
            // Rows hold item data and required quantity only.
            return datas;
        }
        #endregion
    }
}
