/*
 * Builds item-label records for a production note's volume segments and assigns routing versions
 * to the note's work orders. Label generation loads the note's volume segments, the work-order
 * detail rows of their production volumes, those work orders and their routing processes, and the
 * labels already held for these volumes. It then creates or updates one label for each combination
 * of segment, detail row (ordered by Id) and sorted volume of that segment. At the end it saves
 * either every label, when none of their label texts exist yet, or only the ones whose text is not
 * found. Routing-version setup finds work orders through the same detail rows and gives each one
 * without a version the default automatic routing version, then saves it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO;
using CYVIVO.Core.Inspections;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.MES.LawnProdNotes;
using CYVIVO.Items;
using CYVIVO.Items.Items.Enums;
using CYVIVO.MES.ProductionDesigns;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.MES.RoutingSettings;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES.WorkOrders.Events;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.SO.SaleOrders;
using CYVIVO.Tech.Processs;
using CYVIVO.Tech.Routings;

namespace CYVIVO.MES.LawnWorkOrders
{
    public partial class LawnProdNoteController : DomainController, ILawnProdNote
    {
        #region 生成标签

        /// <summary>
        /// 生成标签
        /// </summary>
        /// <param name="note"></param>
        private void GenerateItemLabel(ProductionNote note)
        {
            // Never changed, so every label gets a VolumeQty of 1.
            int qty = 1;

            {
                // Resolved once and used for label prefixes, volume sequence numbers and the
                // lookup of existing label data.
                var itemLabelController = AppRuntime.Service.Resolve<ItemLabelController>();


                // 取卷号段的工单信息
                var volumeList = Query<ProductNoteVolume>().Where(p => p.ProdNoteId == note.Id).ToList(loadOption: new EagerLoadOptions().LoadWithViewProperty());
                // Segments with no ProductionVolumeId drop out here, and Distinct makes each
                // production volume appear once in the query filter.
                var productionVolumeIds = volumeList.Where(p => p.ProductionVolumeId.HasValue).Select(p => p.ProductionVolumeId.Value).Distinct().ToList();

                var prodWOVolumeDtList = Query<ProductionWorkOrderDtl>().Where(p => productionVolumeIds.Contains(p.ProductionVolumeId)).ToList(loadOption: new EagerLoadOptions().LoadWithViewProperty()); // 卷信息:产品名称、规格型号、单位、客户、合同、工单
                // Throws only when no volume has any detail row; the loop below reports each
                // single segment that has none.
                if (prodWOVolumeDtList.Count <= 0) throw new ValidationException("没有找到卷号段下的【工单信息】".L10N());



                // 按[生产通知单行]提示,没有卷信息
                foreach (var volumeItem in volumeList)
                {
                    // Segments without a production volume pass silently; every other segment must
                    // match at least one detail row, and the error names its VolumeNo.
                    if (volumeItem.ProductionVolumeId != null)
                    {
                        var volumeId = volumeItem.ProductionVolumeId.Value;
                        var prodVolumeItem = prodWOVolumeDtList.Where(p => p.ProductionVolumeId == volumeId).FirstOrDefault();
                        if (prodVolumeItem == null)
                        {
                            throw new ValidationException("卷号段【{0}】没有【工单信息】".L10NFormat(volumeItem.VolumeNo));
                        }
                    }

                }


                //工单
                var woIds = prodWOVolumeDtList.Where(p => p.WorkOrderId > 0).Select(p => p.WorkOrderId).Distinct().ToList();
                if (woIds.Count < 0)
                {
                    throw new ValidationException("通知单【{0}】没有【工单信息】".L10NFormat(note.No));
                }

                var workOrders = Query<WorkOrder>().Where(p => woIds.Contains(p.Id)).ToList(loadOption: new EagerLoadOptions().LoadWithViewProperty());
                if (workOrders.Count < 0) throw new ValidationException("通知单【{0}】没有找到【工单信息】".L10NFormat(note.No));


                //所有工单工艺
                var workOrderRoutings = Query<WorkOrderRoutingProcess>().Where(p => woIds.Contains(p.WorkOrderId)).ToList();

                //物料标签
                var itemLabels = GetItemLabelByVolume(productionVolumeIds, note.Id);


                //取想通知单的卷
                var volumensorts = Query<VolumeNoSortie>().Where(p => p.ProductionNoteId == note.Id).ToList(loadOption: new EagerLoadOptions().LoadWithViewProperty());
                foreach (var noteVolume in volumeList)
                {
                    //通知单行的卷
                    var prodWoVolumeDtList = prodWOVolumeDtList.Where(p => p.ProductionVolumeId == noteVolume.ProductionVolumeId).ToList();
                    // Ordering by Id keeps the label suffix stable: the first detail row of a
                    // segment gets _1, the second _2.
                    var prodWoVolumeDts = prodWoVolumeDtList.OrderBy(p => p.Id); // 通知单行的卷
                    int index = 0; //序号,每一行需要加1
                    foreach (var woDt in prodWoVolumeDts)
                    {
                        // The index rises before the missing-work-order skip, so the suffix
                        // follows the detail row's position even when a row is skipped.
                        index++;

                        //工单
                        var wo = workOrders.FirstOrDefault(p => p.Id == woDt.WorkOrderId);
                        if (wo == null) continue;

                        if (wo.LotCode.IsNullOrEmpty()) throw new ValidationException("创建[物料标签]失败:工单[{0}]没有[批次号]".L10NFormat(wo.No));
                        // PlanQty is used unless the note is 纳入成品 and the segment is not 抹灰_草地; in
                        // that case the sale order line quantity is used.
                        var saleOrderQty = wo.PlanQty;//订单数量
                        if (note.ProductionType == ProductionType.纳入成品 && noteVolume.GrassVolumeType != GrassVolumeType.抹灰_草地)
                        {
                            saleOrderQty = AppRuntime.Service.Resolve<SaleOrderController>().GetSaleOrderDetialQty(wo.SaleOrderNo, wo.SaleOrderLineNo);
                        }

                        // A zero quantity is rejected before it reaches the tail adjustment.
                        if (saleOrderQty == 0) throw new ValidationException("销售订单[{0}]行号[{1}]的订单数量为0，请确认。".L10NFormat(wo.SaleOrderNo, wo.SaleOrderLineNo));

                        // Reset for each detail row, so the tail correction is added to at most
                        // one sorted volume of that row.
                        bool isCalcTail = false;
                        foreach (var volume in volumensorts.Where(p => p.VolumeId == noteVolume.ProductionVolumeId))
                        {
                            var line = noteVolume.LineNo.ToString();
                            var sn = note.No + "/" + line + "/" + volume.No;
                            var labelNo = sn + "_" + index.ToString();

                            // Matches an existing label either by note, line, sorted volume and
                            // work order, or by identical label text, so a rerun updates it
                            // instead of adding a duplicate.
                            var entity = itemLabels.FirstOrDefault(p => (p.ProductionNoteNo == note.No && p.ProductionNoteLineNo == line && p.VolumeNoSortie == volume.No && p.WorkOrderId == wo.Id) || p.Label == labelNo);
                            if (entity == null)
                            {
                                entity = new ItemLabel();
                                itemLabels.Add(entity);
                            }


                            //超市草
                            if (noteVolume.OldSupLong.HasValue && noteVolume.OldSupWidth.HasValue)
                            {
                                // "0.####" keeps up to four decimals and drops trailing zeros:
                                // 4.50 and 2 give "4.5X2". A missing side leaves that side of the
                                // X empty, and when both are missing SupermarketGrass is left as
                                // it was.
                                entity.SupermarketGrass = noteVolume.OldSupLong.ToString("0.####") + "X" + noteVolume.OldSupWidth.ToString("0.####");
                            }
                            else if (noteVolume.OldSupLong.HasValue && !noteVolume.OldSupWidth.HasValue)
                            {
                                entity.SupermarketGrass = noteVolume.OldSupLong.ToString("0.####") + "X";
                            }
                            else if (!noteVolume.OldSupLong.HasValue && noteVolume.OldSupWidth.HasValue)
                            {
                                entity.SupermarketGrass = "X" + noteVolume.OldSupWidth.ToString("0.####");
                            }

                            entity.Label = labelNo;
                            entity.ParentLabel = sn;
                            entity.Lot = wo.LotCode;    //强制工单批次
                            entity.ProductBatch = wo.LotCode; // 强制工单批次
                            entity.ContractNo = note.ContractNo; // 合同号
                            entity.ProductionNoteNo = note.No;
                            entity.ProductionNoteLineNo = line;
                            entity.VolumeId = volume.VolumeId;
                            entity.VolumeNo = volume.VolumeNoSeg;
                            entity.VolumeNoSortieId = volume.Id;
                            entity.VolumeNoSortie = volume.No;
                            entity.Prefix = itemLabelController.GetPrefix(entity.VolumeNoSortie);
                            // Prefix followed by the sequence number the controller derives from
                            // the sorted volume No.
                            entity.VolumeSeqNo = "{0}{1}".FormatArgs(entity.Prefix, itemLabelController.GetVolumeSeqNo(entity.VolumeNoSortie));
                            entity.VolumeQty = qty;
                            entity.VolumeLong = volume.VolumeLong;
                            entity.VolumeWidth = woDt.Width;
                            // The check runs after assignment, but nothing has been saved yet, so
                            // the throw leaves the database untouched.
                            if (woDt.Width <= 0) throw new ValidationException("工单信息[{0}]的[幅宽]应该大于零".L10NFormat(woDt.WorkOrderNo));
                            entity.ProductionVolumeLong = volume.ProductionVolumeLong;
                            entity.ProductionWidth = volume.ProductionWidth;

                            entity.PreDiameter = volume.PreDiameter;

                            entity.IsMergeVolume = volume.MergeVolumeNo.IsNotEmpty();
                            if (volume.MergeVolumeNo.IsNotEmpty())
                            {
                                // Each part is wrapped in slashes so Contains matches a whole
                                // part. For "A1、A12" and volume "A1", only "/A1/" matches, not
                                // "/A12/", and trimming the slashes stores "A1".
                                var volumes = volume.MergeVolumeNo.Split('、').ToList();
                                if (volumes.Count() > 0)
                                {
                                    for (var i = 0; i < volumes.Count; i++)
                                    {
                                        volumes[i] = "/" + volumes[i] + "/";
                                    }
                                    var current = volumes.Where(d => d.Contains("/" + volume.No + "/")).FirstOrDefault();
                                    entity.ColorMasterBatch = current.Trim('/');
                                }
                            }

                            entity.ItemId = wo.ProductId;
                            entity.Specification = wo.SpecificationModel;

                            //抹灰冲回入库时检验类型为返工
                            if (note.ProductionType == ProductionType.Rework)
                                entity.InspectionType = InspectionType.返工;


                            // Area is length times the detail row's width, e.g. 25 × 4 = 100,
                            // rounded to three decimals.
                            var qty1 = volume.VolumeLong * woDt.Width;
                            entity.Qty = Math.Round(qty1, 3);
                            if (woDt.IsTail && !isCalcTail)
                            {
                                //解决尾数问题
                                decimal diff = saleOrderQty - wo.AssignedArea;

                                // The gap between ordered quantity and assigned area is added only
                                // when it is under 1 and the order exceeds 1. With an order of
                                // 1000 and an assigned area of 999.6, a Qty of 100 becomes 100.4.
                                if ((Math.Abs(diff) < 1 && (saleOrderQty > 1)))
                                {
                                    decimal qty2 = (entity.Qty + diff);
                                    entity.Qty = Math.Round(qty2, 3);
                                    isCalcTail = true;
                                }
                            }

                            // Only new labels start with RemainQty equal to Qty; existing labels
                            // keep their remaining quantity even when Qty is recalculated.
                            if (entity.PersistenceStatus == PersistenceStatus.New) entity.RemainQty = entity.Qty;

                            entity.UnitId = wo.Product.UnitId;   //工单没有单位
                            entity.WorkOrderId = wo.Id;
                            entity.SaleOrderNo = wo.SaleOrderNo;
                            entity.SaleOrderLineNo = wo.SaleOrderLineNo;
                            entity.FactoryId = wo.FactoryId;
                            entity.BusinessType = ItemLabelBusinessType.草地;


                            // The last process is the one with the highest Index among the work
                            // order's processes that are not 发货工序.
                            var lastProcess = workOrderRoutings.Where(p => p.WorkOrderId == wo.Id && p.ProcessType != ProcessType.发货工序).OrderByDescending(p => p.Index).FirstOrDefault();
                            if (lastProcess == null) throw new ValidationException("创建物料标签失败，找不到工单[{0}]工艺路线最后一道工序。".L10NFormat(wo.No));
                            entity.ProcessId = lastProcess.ProcessId;                        //强制最后一道工序
                        }



                    }
                }



                //合并只取一行
                var labels = itemLabels.Select(p => p.Label).Distinct().ToList();
                // Existing label data looked up by label text decides which of the built labels
                // are saved.
                var woLabels = itemLabelController.GetItemLabelDatas(labels).ToList();
                var willSaveLabels = new EntityList<ItemLabel>();
                // When no label text is known yet, the whole list is saved, including existing
                // labels updated above.
                if (woLabels.Count <= 0)
                {
                    foreach (var lot in itemLabels)
                    {
                        var qty1 = lot.Qty;
                        // Qty is rounded to three decimals again just before saving.
                        lot.Qty = Math.Round(qty1, 3);
                    }
                    RepositoryFactory.Save(itemLabels);
                }
                else
                {
                    #region 单据头存在
                    foreach (var entity in itemLabels)
                    {
                        // In this branch only labels whose text is not returned by
                        // GetItemLabelDatas are saved; the others are not saved by this method.
                        var woLabel = woLabels.Where(p => p.Label == entity.Label).FirstOrDefault();
                        if (woLabel == null)
                        {
                            willSaveLabels.Add(entity);
                        }
                    }
                    if (willSaveLabels.Count > 0)
                    {
                        foreach (var lot in willSaveLabels)
                        {
                            var qty1 = lot.Qty;
                            lot.Qty = Math.Round(qty1, 3);
                        }
                        RepositoryFactory.Save(willSaveLabels);
                    }
                    #endregion
                }
            }
        }

        #endregion

        #region 工艺路线版本

        /// <summary>
        /// 设置工单工艺路线版本
        /// </summary>
        /// <param name="note"></param>
        private void SetWoRoutingVersion(ProductionNote note)
        {
            var woIds = new List<double>();
            // Segments without a production volume are left out before the detail rows are
            // queried.
            var prdVolumeIds = note.VolumeList.Select(x => x.ProductionVolumeId).Where(p => p.HasValue).ToList();
            var prdVolumeDtList = prdVolumeIds.SplitContains(tmpPrdVolumeIds =>
                Query<ProductionWorkOrderDtl>()
                    .Where(p => tmpPrdVolumeIds.Contains(p.ProductionVolumeId))
                    .ToList()
            );
            // Unlike label generation, work order ids are not filtered by WorkOrderId > 0.
            woIds = prdVolumeDtList.Select(p => p.WorkOrderId).Distinct().ToList();


            foreach (var woId in woIds)
            {
                // Each work order is loaded on its own, and an id with no work order stops the
                // whole run.
                var wo = Query<WorkOrder>().Where(p => p.Id == woId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                if (wo == null) throw new ValidationException("没有找到Id为[{0}]工单".L10NFormat(woId));
                // Work orders that already have a version are left unchanged and are not saved.
                if (!wo.VersionId.HasValue)
                {
                    // Pattern-grass notes pass no production line; other notes pass the note's
                    // MachineId.
                    var productionLineId = note.IsPatternGrass ? null : note.MachineId;
                    var woVersions = AppRuntime.Service.Resolve<RoutingSettingController>().AutoRoutingVersions(wo.Type, wo.PlanBeginDate, wo.ProductId, productionLineId, null);
                    // Only a version marked IsDefault = Yes is used, the first one if there are
                    // several, and the error text depends on whether the note is pattern grass.
                    var woVersion = woVersions.FirstOrDefault(x => x.IsDefault == YesNo.Yes);
                    if (woVersion == null)
                    {
                        if (note.IsPatternGrass) throw new ValidationException("【生产通知单[{0}】是【图案草订单】，请维护【产品工艺路线设置】:工单类型【{1}】、产品【{2}】".L10NFormat(note.No, wo.Type.ToLabel(), wo.ProductCode));
                        else throw new ValidationException("请维护【产品工艺路线设置】或【产线工艺路线设置】:工单类型【{0}】、产品【{1}】、产线【{2}】".L10NFormat(wo.Type.ToLabel(), wo.ProductCode, note.MachineCode));
                    }
                    wo.RoutingId = woVersion.RoutingId;
                    wo.Version = woVersion;

                    // The handler is attached only around this one VersionId notification, so it
                    // reacts to the version change without staying subscribed.
                    wo.PropertyChanged += AppRuntime.Service.Resolve<ErpWorkOrderPropertyChanged>().WorkOrderOnPropertyChanged;
                    wo.NotifyPropertyChanged(WorkOrder.VersionIdProperty);
                    wo.PropertyChanged -= AppRuntime.Service.Resolve<ErpWorkOrderPropertyChanged>().WorkOrderOnPropertyChanged;
                    // Each updated work order is saved inside the loop, so work orders saved
                    // before a later throw remain saved.
                    RepositoryFactory.Save(wo);
                }
            }
        }
        #endregion
    }
}
