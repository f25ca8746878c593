/*
 * Records material fed to production notes and material returned from them, and builds the stock
 * and shipping documents those moves need. A return starts from one feed detail. The view model is
 * checked, the tare weight computed, and the source label, note, work order and JN process loaded.
 * A new item label with the next sub-batch number is then saved in one MES transaction that also
 * clears the note's return flag and marks the detail returned. Scanned labels become feed records
 * whose quantities grow on picking and shrink on return, and approval turns each record into a
 * finished shipping order.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Common;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.CSM.Exceptions;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.DONeed;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.MES.Andons;
using CYVIVO.EventMessages.MES.ProductFeedRecord;
using CYVIVO.EventMessages.PQC;
using CYVIVO.EventMessages.PQC.Models;
using CYVIVO.EventMessages.Receipt;
using CYVIVO.EventMessages.Shipment;
using CYVIVO.Inventory;
using CYVIVO.Items;
using CYVIVO.Items.AuxWeights;
using CYVIVO.LES.LinesideWarehouses;
using CYVIVO.LES.LinesideWarehouses.Enums;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.MES.LawnWorkOrders.SupermarketGrassNotes;
using CYVIVO.MES.LawnWorkOrders.TuftingProdNotes;
using CYVIVO.MES.LoadingCollections;
using CYVIVO.MES.LoadingCollections.Datas;
using CYVIVO.MES.ProductFeedRecords.Datas;
using CYVIVO.MES.ProductFeedRecords.ViewModels;
using CYVIVO.MES.ProductionDesigns;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Packages.ItemLabels.Configs;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;
using CYVIVO.Tech.Processs;
using ShippingOrderTypeEnum = CYVIVO.Core.Enums.OrderType;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.InvReservations;
using CYVIVO.WMS.Shipment;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static CYVIVO.Domain.RF;


namespace CYVIVO.MES.ProductFeedRecords
{
    public partial class ProductFeedRecordController : DomainController, IProductFeedRecord
    {
        /// <summary>
        /// 验证
        /// </summary>
        private void ValidFeedDtlReturnItem(FeedDtlReturnItemViewModel feedDtlReturnItemVm)
        {
            // These guards run before anything else reads the view model. A null model, a
            // non-positive detail id, a negative clique count or a negative other weight is
            // rejected with a validation error. Zero counts and zero weights pass.
            if (feedDtlReturnItemVm == null)
            {
                throw new ValidationException("生产通知单-簇绒 退料ViewModel 为空".L10N());
            }

            if (feedDtlReturnItemVm.FeedRecordDetailId <= 0)
            {
                throw new ValidationException("上料明细不能为空".L10N());
            }

            if (feedDtlReturnItemVm.CliqueQty < 0)
            {
                throw new ValidationException("[团数]不能为负数".L10N());
            }

            if (feedDtlReturnItemVm.OtherWeight < 0)
            {
                throw new ValidationException("[其他重量]不能为负数".L10N());
            }
        }

        /// <summary>
        /// 验证生产投料记录
        /// </summary>
        private FeedRecordDetail ValidateFeedRecordDetail(double FeedRecordDetailId)
        {
            // Loads the detail with its view properties. A caller gets back a detail whose label
            // number is non-empty, or an exception, so the label lookups by LabelNo that follow
            // always have a key.
            var feedRecordDetail = this.Query<FeedRecordDetail>().Where(p => p.Id == FeedRecordDetailId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (feedRecordDetail == null)
            {
                throw new ValidationException("没有找到[投料明细]数据".L10N());
            }

            if (feedRecordDetail.LabelNo.IsNullOrEmpty())
            {
                throw new ValidationException("选择的[上料明细]没有[标签号]".L10N());
            }

            return feedRecordDetail;
        }

        /// <summary>
        /// 获取物料批次号生成规则
        /// </summary>
        /// <returns></returns>
        private double GetItemLabelNoRule()
        {
            // Reads the number configuration registered for ItemLabel. A missing configuration or
            // a missing barcode rule stops with a validation error; otherwise the configured
            // number rule id is returned.
            var itemLabelNoConfig = ConfigService.GetConfig(new ItemLabelNoConfig(), typeof(ItemLabel));
            if (itemLabelNoConfig == null || itemLabelNoConfig.BacodeRule == null)
            {
                throw new ValidationException("未找到物料标签标签号生成规则,请检查规则配置".L10N());
            }
            return itemLabelNoConfig.NumberRuleId.Value;
        }

        /// <summary>
        /// 退料物料批次号生成规则
        /// </summary>
        /// <returns></returns>
        private double GetItemLabelReturnNoRule()
        {
            // Same lookup as the normal label rule, but for returns: it requires ReturnBacodeRule
            // and returns ReturnNumberRuleId. CreateFeedDtlReturnItemLabels passes this id to the
            // number rule generator.
            var itemLabelNoConfig = ConfigService.GetConfig(new ItemLabelNoConfig(), typeof(ItemLabel));
            if (itemLabelNoConfig == null || itemLabelNoConfig.ReturnBacodeRule == null)
            {
                throw new ValidationException("未找到退料物料标签标签号生成规则,请检查规则配置".L10N());
            }
            return itemLabelNoConfig.ReturnNumberRuleId.Value;
        }

        /// <summary>
        /// 验证并转化值，获取相关信息
        /// </summary>
        private void GetReturnItemInfo(FeedRecordDetail feedRecordDetail, out ItemLabel itemLabel, out PackingLabelEx sourceLabel
                                        , out ProductionNote note, out LawnWorkOrder wo, out Process pro)
        {
            // Gathers what a return needs from one feed detail and stops with a validation error
            // at the first missing link. The item label may come back null, but the packing label,
            // feed record, note and process must all exist.
            sourceLabel = null;
            // The existing item label is optional. When it is absent,
            // CreateFeedDtlReturnItemLabels copies machine, colour, date and plan from the packing
            // label instead.
            itemLabel = this.Query<ItemLabel>().Where(p => p.Label == feedRecordDetail.LabelNo).FirstOrDefault();
            EagerLoadOptions loadOptions = new EagerLoadOptions();
            loadOptions.LoadWith(PackingLabel.ItemProperty);
            // The packing label is loaded with its Item, so the caller can read ItemGroupId and
            // UnitId from sourceLabel.Item without further queries.
            sourceLabel = this.Query<PackingLabelEx>().Where(p => p.No == feedRecordDetail.LabelNo).FirstOrDefault(loadOptions);
            if (sourceLabel == null)
            {
                throw new ValidationException("标签查询[{0}]不存在".L10nFormat(feedRecordDetail.LabelNo));
            }
            // A packing label without a positive item id is rejected, because the new return label
            // takes its item from here when the feed detail has no ProductId.
            if (!sourceLabel.ItemId.HasValue || sourceLabel.ItemId <= 0)
            {
                throw new ValidationException("标签查询[{0}]没有关联物料".L10nFormat(feedRecordDetail.LabelNo));
            }

            // Walks from the detail to its feed record and then to the note. The note id therefore
            // comes from stored data, not from the caller.
            var productFeedRecord = this.Query<ProductFeedRecord>().Where(p => p.Id == feedRecordDetail.ProductFeedRecordId).FirstOrDefault();
            if (productFeedRecord == null)
            {
                throw new ValidationException("没有找到[生产投料记录]数据".L10N());
            }
            var noteId = productFeedRecord.ProductionNoteId;
            note = this.Query<ProductionNote>().Where(p => p.Id == noteId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (note == null)
            {
                throw new ValidationException("没有找到Id[{0}]的生产通知单".L10nFormat(noteId));
            }

            // For sample notes (IsSampleOrderNew is Yes) no work order is needed and wo comes back
            // null. For every other note, both the note-to-work-order link and the work order
            // itself must exist.
            var noteWo = this.Query<LawnWOProdNote>().Where(p => p.ProductionNoteId == noteId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (note.IsSampleOrderNew != YesNo.Yes)
            {
                if (noteWo == null)
                {
                    throw new ValidationException("没有找到生产通知单[{0}]与工单的关联关系".L10nFormat(note.No));
                }
                var workOrderId = noteWo.LawnWorkOrderId;
                wo = this.Query<LawnWorkOrder>().Where(p => p.Id == workOrderId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                if (wo == null)
                {
                    throw new ValidationException("没有找到生产通知单[{0}]关联的工单".L10nFormat(note.No));
                }
            }
            else
            {
                wo = null;
            }


            // The process is looked up by the fixed code JN, independent of the note. Its id
            // becomes the new label's ProcessId.
            pro = this.Query<Process>().Where(p => p.Code == "JN").FirstOrDefault();
            if (pro == null)
            {
                throw new ValidationException("没有找到工序[JN]");
            }
        }

        /// <summary>
        /// 内部生成投料记录明细 退料
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<ItemLabel> CreateFeedDtlReturnItemLabels(FeedDtlReturnItemViewModel feedDtlReturnItemVm)
        {
            // Builds and saves one new item label for material returned against a feed detail,
            // then raises an andon. The returned list holds only that label.
            PackingLabelEx sourceLabel = null;
            ProductionNote note = null;

            #region 合法性验证
            ValidFeedDtlReturnItem(feedDtlReturnItemVm);
            // Tare weight is recomputed here and overwrites any value sent in: ingot barrel weight
            // times clique count, plus tray weight, plus other weight. For example, a barrel of
            // 0.5 with 10 cliques, a tray of 3 and other weight 1 gives 0.5 × 10 + 3 + 1 = 9.
            // IngotBarrel and Tray must be set on the view model.
            feedDtlReturnItemVm.TareWeight = feedDtlReturnItemVm.IngotBarrel.Weight * feedDtlReturnItemVm.CliqueQty + feedDtlReturnItemVm.Tray.Weight + feedDtlReturnItemVm.OtherWeight;
            // The return numbering rule is read before the detail is looked up, so a missing rule
            // configuration fails first.
            var itemLabelNoRuleId = GetItemLabelReturnNoRule();//退料物料批次号生成规则
            var feedRecordDetail = ValidateFeedRecordDetail(feedDtlReturnItemVm.FeedRecordDetailId);
            #endregion

            #region 获取信息,准备数据

            // The out variable named workOrderId holds the whole LawnWorkOrder, or null for sample
            // notes. Later lines read its ContractNo and Id through null checks.
            GetReturnItemInfo(feedRecordDetail, out ItemLabel existLabel, out sourceLabel, out note, out LawnWorkOrder workOrderId, out Process process);

            #region 创建新的批次
            // The label number is the first value of one segment generated from the return rule,
            // and Qty is fixed at 0. Machine, production date, colour and plan are filled below,
            // depending on whether an item label already exists for the source label number.
            var itemLabel = new ItemLabel
            {
                Label = AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(itemLabelNoRuleId, 1).FirstOrDefault(),//这里不要更改，物料批次的编码
                BusinessType = ItemLabelBusinessType.Feedback, // 反馈
                ContractNo = workOrderId != null ? workOrderId.ContractNo : null,
                ProcessId = process.Id,
                WorkOrderId = sourceLabel.WorkOrderId,
                ItemGroupId = sourceLabel.Item.ItemGroupId,
                Specification = sourceLabel.ItemSpecificationModel,
                WorkGroupId = GetById<Employee>(AppRuntime.IdentityId)?.WorkGroupId,
                UnitId = sourceLabel.Item.UnitId, // 单位
                VolumeQty = feedDtlReturnItemVm.CliqueQty, // 团数 / 卷数
                FixtureType = feedDtlReturnItemVm.TrayId > 0 ? GetById<AssistWeight>(feedDtlReturnItemVm.TrayId)?.Name : null,//托盘名称
                IngotCylinderType = feedDtlReturnItemVm.IngotBarrelId > 0 ? GetById<AssistWeight>(feedDtlReturnItemVm.IngotBarrelId)?.Name : null,//锭筒名称
                TareWeight = feedDtlReturnItemVm.TareWeight,//皮重
                IsInspection = false, // 是否全检
                IsReproduction = false, // 是否重造
                FactoryId = note.Machine?.FactoryId,
                Qty = 0, // 数量
            };

            // The existing item label is preferred for production details. ProductionNoteNo is
            // copied only in this branch; the else branch leaves it unset.
            if (existLabel != null)
            {
                itemLabel.MachineId = existLabel.MachineId;
                itemLabel.ProductionNoteNo = existLabel.ProductionNoteNo;//生产通知单号
                itemLabel.ColorMasterBatch = existLabel.ColorMasterBatch; // 母粒颜色
                itemLabel.ProductionDate = existLabel.ProductionDate; // 生产日期
                itemLabel.ProductionUsagePlanId = existLabel.ProductionUsagePlanId; // 方案
            }
            else
            {
                //没有原物料批次时根据包装标签的机台获取
                itemLabel.MachineId = Query<WipResource>().Where(p => p.Code == sourceLabel.MachineNo).FirstOrDefault()?.Id;
                // In this branch the machine id comes from the WipResource whose Code equals the
                // packing label's MachineNo, and is null when none matches. The remaining fields
                // are copied from the packing label.
                itemLabel.ColorMasterBatch = sourceLabel.ColorMasterBatch; // 母粒颜色
                itemLabel.ProductionDate = sourceLabel.ProductionDate; // 生产日期
                itemLabel.ProductionUsagePlanId = sourceLabel.ProductionUsagePlanId; // 方案
            }

            // The feed detail's ProductId wins. The packing label's item id is the fallback, and
            // GetReturnItemInfo has already ensured it is positive.
            itemLabel.ItemId = feedRecordDetail.ProductId ?? sourceLabel.ItemId.GetValueOrDefault();//获取退料的物料id
            itemLabel.IsOpening = YesNo.Yes;
            itemLabel.ProductBatch = sourceLabel.ProductBatch; // 客户批次
            itemLabel.Lot = sourceLabel.Lot; // 原厂批次
            // PackLabelNo keeps the source packing label number, linking the return label to the
            // label the material was fed from.
            itemLabel.PackLabelNo = sourceLabel.No;  //包装标签，用于关联追溯

            //退料处理
            itemLabel.ReturnWorkOrderId = workOrderId?.Id;
            // The Return fields record where the material came back from. CreateTuftReturnBill
            // reads ReturnMachineId.Value, so a note without MachineId fails there when an
            // inspection bill is created.
            itemLabel.ReturnMachineId = note.MachineId;
            itemLabel.ReturnProcessId = note.ProcessId;
            itemLabel.ReturnProdNoteNo = note.No;//退料生产通知单号

            //生成子批次序号
            var sortieList = Query<ItemLabel>().Where(p => p.ItemId == itemLabel.ItemId && p.Lot == itemLabel.Lot && p.VolumeNoSortie != null).Select(p => new
            {
                Volume_No_Sortie = p.VolumeNoSortie,
            }).ToList()
            .Select(p => p.VolumeNoSortie).Where(p => double.TryParse(p, out double val)).Select(Convert.ToDouble).ToList();
            // Sub-batch numbers are counted per item and original lot. Existing VolumeNoSortie
            // values that parse as numbers are collected, and the largest plus one is used, or 1
            // when none parse. For example, stored values "1", "2", "5" and "A" give 6, because
            // "A" is ignored. The read happens before the transaction below opens.
            itemLabel.VolumeNoSortie = (sortieList.Any() ? sortieList.Max() + 1 : 1).ToString();

            //获取系统返回特殊处理
            var itemLabelService = AppRuntime.Service.Resolve<ItemLabelController>();
            // Both Prefix and VolumeSeqNo are derived from the new sub-batch number by
            // ItemLabelController. VolumeSeqNo is the prefix followed by the sequence text.
            itemLabel.Prefix = itemLabelService.GetPrefix(itemLabel.VolumeNoSortie);
            itemLabel.VolumeSeqNo = "{0}{1}".FormatArgs(itemLabel.Prefix, itemLabelService.GetVolumeSeqNo(itemLabel.VolumeNoSortie));

            // The packing label's ProductBatch was already copied above, so this fallback can only
            // change the result through the existing item label. A label with no production batch
            // from either source is rejected before anything is written.
            if (itemLabel.ProductBatch.IsNullOrEmpty())
            {
                //簇绒-生产批次
                if (existLabel != null && !existLabel.ProductBatch.IsNullOrEmpty())
                {
                    itemLabel.ProductBatch = existLabel.ProductBatch;
                }
                else if (sourceLabel != null && !sourceLabel.ProductBatch.IsNullOrEmpty())
                {
                    itemLabel.ProductBatch = sourceLabel.ProductBatch;
                }
            }

            if (itemLabel.ProductBatch.IsNullOrEmpty())
            {
                throw new ValidationException("上料明细【标签号】:【{0}】没有生产批次".L10nFormat(feedRecordDetail?.LabelNo));
            }

            #endregion

            #endregion
            // All writes for the return share one MES transaction. The note's IsNeedMtlRtn is
            // cleared, the detail's HasReturn is set, the label is saved, and an inspection bill
            // is created for inspection-task processes. tran.Complete is reached only after all of
            // these succeed.
            using (SingleTransactionScope tran = DbAccesserFactory.TransactionScope("MES"))
            {
                DB.Update<ProductionNote>().Where(p => p.Id == note.Id)
                    .Set(p => p.IsNeedMtlRtn, false)
                    .Execute();//更新是否需要退料
                DB.Update<FeedRecordDetail>().Where(p => p.Id == feedRecordDetail.Id).Set(p => p.HasReturn, true).Execute();//更新退料状态
                RepositoryFactory.Save(itemLabel);//保存新批次

                // Runs only when the note's process has IsInspectionTask. It passes business type
                // 3, the clique count as the volumes quantity, and the detail's label number as
                // the source label.
                if (note.Process.IsInspectionTask)//草编退料时生成对应的检验单
                {
                    CreateTuftReturnBill(note, itemLabel, feedDtlReturnItemVm.CliqueQty, 3, feedRecordDetail?.LabelNo);
                }
                tran.Complete();
            }

            //生成安灯：退料安灯
            EntityList<ItemLabel> resultList = new EntityList<ItemLabel>();
            resultList.Add(itemLabel);

            var andonEntityType = typeof(TuftingProdNote);
            var reason = "退料安灯";
            // The andon is raised after the transaction commits, for the tufting note type, using
            // the note id and number. Any exception from it is discarded, so the saved label is
            // returned either way.
            try
            {
                AppRuntime.Service.Resolve<IAndonManage>().SupGrassCreateAndon(note.Id, andonEntityType, null, reason, string.Empty, note.No);
            }
            catch { }

            return resultList;
        }

        /// <summary>
        /// 生成草编退料检验单
        /// </summary>
        /// <param name="note"></param>
        /// <param name="itemLabel"></param>
        /// <param name="volumesQty">托数</param>
        /// <param name="businessType">业务类型</param>
        public virtual void CreateTuftReturnBill(ProductionNote note, ItemLabel itemLabel, decimal volumesQty, int businessType, string sourceLabel)
        {
            // Builds a single GrassSilkInspModel from the new label and its note and hands it to
            // ITuftReturnInsp. The process on the bill is the tufting process from the production
            // design configuration, not the note's own process. A missing or non-positive process
            // stops with a validation error.
            var item = GetById<Item>(itemLabel.ItemId);
            var design = AppRuntime.Service.Resolve<ProductionDesignController>();
            var tuftProcess = design.GetTuftingProcess();
            if (tuftProcess == null || tuftProcess.Id <= 0)
            {
                throw new ValidationException("【生产车间首工序(簇绒)】没有配置，请在【生产设计】的配置项进行配置".L10N());
            }

            // Qty is 0 and MixedBatchNo is null. WorkGroupId falls back to 0 when the current user
            // has no employee or work group. UnitId is read through itemLabel.Item, and
            // WipResourceId needs ReturnMachineId to have a value.
            var grassInspection = new GrassSilkInspModel()
            {
                BatchNo = itemLabel.ProductBatch,
                BusinessType = businessType,//退料申请[3]
                ColorMaster = itemLabel.ColorMasterBatch,
                ColorMasterAddVal = note.ColorMasterExt,
                ItemId = itemLabel.ItemId,
                Label = itemLabel.Label,
                SourceLabel = sourceLabel,
                Model = item?.ProductType,
                ProcessId = tuftProcess.Id,
                ProductionNoteId = note.Id,
                Qty = 0,
                Sorties = itemLabel.VolumeNoSortie,
                UnitId = itemLabel.Item.UnitId,
                VolumesQty = volumesQty,
                WipResourceId = itemLabel.ReturnMachineId.Value,
                WorkGroupId = GetById<Employee>(AppRuntime.IdentityId)?.WorkGroupId ?? 0,
                MixedBatchNo = null,
            };

            AppRuntime.Service.Resolve<ITuftReturnInsp>().CreateTuftReturnBillInsp(new List<GrassSilkInspModel> { grassInspection });
        }

        /// <summary>
        /// 退料生成ASN
        /// </summary>
        private void CreateReturnItemAsn(ProductionNote note, WorkOrder workOrder, ItemLabel label, OrderType orderType, BusinessType businessType)
        {
            // Publishes one ProductToAsnEvent holding one ASN with a single detail line for the
            // label, addressed to the warehouse chosen by GetWarehouseId. AutoReceive is off, and
            // the detail carries the work order's property values as item properties.
            var eventModel = new ProductToAsnEvent();
            var remoteAsnEventList = new List<RemoteAsnEvent>();

            var storeWorkOrder = workOrder;
            var asnEvent = new RemoteAsnEvent();
            asnEvent.OrderType = (int)orderType;
            asnEvent.PriorityType = 0;
            asnEvent.DeliveryDate = RepositoryFactory.Find<SilkWOProdNote>().GetDbTime();
            // The note must have MachineId and a loaded Machine, since MachineId.Value and
            // Machine.WorkShopId are read directly.
            asnEvent.WarehouseId = GetWarehouseId(note.MachineId.Value, note.Process, businessType);
            asnEvent.EnterpriseId = note.Machine.WorkShopId;
            asnEvent.ReceiveQty = label.Qty;
            asnEvent.IsAddAsnSn = true;
            asnEvent.IsKeepSave = true;
            asnEvent.WorkOrderId = workOrder.Id;

            asnEvent.AutoReceive = false;    //是否自动接收
            double? lPNPackageRuleId = null;
            double? lPNPackageRuleDetailId = null;
            // The LPN package rule comes from the first package rule detail that is marked as an
            // in-stock label and whose package unit is not the master unit. When there is none,
            // both ids stay null.
            var packageRuleDetail = storeWorkOrder.PackageRuleDetailList.FirstOrDefault(p => p.IsInStockLabel && !p.PackageUnit.IsMasterUnit);
            if (packageRuleDetail != null)
            {
                lPNPackageRuleId = packageRuleDetail.Detail?.ItemPackageRuleId;
                lPNPackageRuleDetailId = packageRuleDetail.DetailId;
            }

            var propertyvalues = Query<WorkOrderPropertyValue>().Where(x => x.WorkOrderId == storeWorkOrder.Id).ToList(new EagerLoadOptions().LoadWith(WorkOrderPropertyValue.DefinitionProperty));

            var detailList = new List<RemoteAsnDTLEvent>();
            var dtlAsnEvent = new RemoteAsnDTLEvent();//生成ASNdetail
            dtlAsnEvent.WorkNo = storeWorkOrder.No;
            dtlAsnEvent.ItemId = storeWorkOrder.ProductId;
            dtlAsnEvent.LPNPackageRuleId = lPNPackageRuleId;
            dtlAsnEvent.LPNPackageRuleDetailId = lPNPackageRuleDetailId;
            // A label quantity of zero or less is sent as an expected quantity of 999; any
            // positive quantity is sent unchanged. For example, a quantity of 0 gives 999, and 12
            // gives 12.
            dtlAsnEvent.ExpectQty = label.Qty <= 0 ? 999 : label.Qty;//关键
            dtlAsnEvent.SN = label.Label;
            dtlAsnEvent.PackageNo = label.ParentLabel;
            dtlAsnEvent.LotAtt01 = label.ProductionDate;
            dtlAsnEvent.LotAtt04 = label.Lot;

            #region  物料属性转换附加
            dtlAsnEvent.ItemPropertyDatas = new List<ItemPropertyData>();
            // Each work order property value becomes one ItemPropertyData with its definition id,
            // name and value. Definition is eager-loaded in the query above, so Definition.Name
            // can be read here.
            if (propertyvalues != null)
            {
                foreach (var item in propertyvalues)
                {
                    var itempropertydata = new ItemPropertyData();
                    itempropertydata.DefinitionId = item.DefinitionId;
                    itempropertydata.DefinitionName = item.Definition.Name;
                    itempropertydata.DefinitionValue = item.Value;
                    dtlAsnEvent.ItemPropertyDatas.Add(itempropertydata);
                }
            }
            #endregion
            detailList.Add(dtlAsnEvent);
            asnEvent.DetailList = detailList;

            remoteAsnEventList.Add(asnEvent);
            eventModel.RemoteAsnEventList = remoteAsnEventList;
            AppRuntime.EventBus.Publish(eventModel);
        }

        public virtual void ValidateShippingOrder(EntityList<ProductFeedRecord> productFeeds)
        {
            // Looks up the shipping orders named by the records. It blocks the rejection when any
            // of them is not Reversed, and lists those order numbers, comma-separated, in the
            // message.
            var shippingOrderNos = productFeeds.Select(p => p.ShippingOrderNo).ToList();

            var shippingOrders = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrders(shippingOrderNos);

            if (shippingOrders.Any(p => !p.Reversed))
            {
                string uncashcheck = string.Join(",", shippingOrders.Where(p => !p.Reversed).Select(p => p.No).ToList());
                throw new ValidationException("工单投料[{0}]存在未冲销完成，不允许驳回操作！".L10nFormat(uncashcheck));
            }
        }

        public virtual void ProductFeedRecordApproval(List<double> recordIds)
        {
            // Approval checks all records before writing anything. Every record's note must be
            // finished, none may already be inspected, and each FeedQty must be positive. A single
            // failing record blocks the whole batch.
            var feedRecords = Query<ProductFeedRecord>().Where(p => recordIds.Contains(p.Id)).ToList(new EagerLoadOptions().LoadWithViewProperty());
            if (feedRecords.Any(p => p.ProdNoteState != ProdNoteState.Finish))
            {
                throw new ValidationException("通知单未完工，不允许审核".L10N());
            }
            if (feedRecords.Any(p => p.CheckState == CheckStateEnum.Inspectioned))
            {
                throw new ValidationException("生产投料记录已审核，不允许重复审核".L10N());
            }
            if (feedRecords.Any(p => p.FeedQty <= 0))
            {
                throw new ValidationException("创建工单投料失败，订货数必须大于0".L10N());
            }

            // Picking lineside warehouses are loaded once for all distinct note processes. Each
            // record is then matched to one of them inside the loop.
            var processIds = feedRecords.Select(p => p.NoteProcessIdView).Distinct().ToList();

            //按工序获取领料线边仓
            var lastedWareHouses = Query<LinesideWarehouse>().Where(p => (int)p.BusinessType == (int)BusinessType.Picking && processIds.Contains(p.ProcessId)).ToList();

            // A single database time stamps the CheckTime of every record and the DeliveryDate of
            // every shipping order event in this batch.
            var date = RepositoryFactory.Find<ProductFeedRecord>().GetDbTime();
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("MES"))
            {
                // All records are marked inspected before the loop runs. A record without a
                // matching picking warehouse throws inside the loop, so scope.Complete is not
                // reached.
                DB.Update<ProductFeedRecord>()
                    .Set(p => p.CheckState, CheckStateEnum.Inspectioned)
                    .Set(p => p.ChecktorId, AppRuntime.IdentityId)
                    .Set(p => p.CheckTime, date)
                    .Where(p => recordIds.Contains(p.Id)).Execute();
                var workFeedRequest = new RemoteWorkFeedSOEvent();
                workFeedRequest.RemoteSOEventList = new List<RemoteSOEvent>();
                // Each record produces one shipping order event with a single detail line numbered
                // 1. The line orders the record's FeedQty of its component for its work order. The
                // generated order number is written back to the record.
                foreach (var record in feedRecords)
                {
                    var lastedWareHouse = lastedWareHouses.Where(p => p.ProcessId == record.NoteProcessIdView).FirstOrDefault();
                    if (lastedWareHouse == null)
                    {
                        throw new ValidationException("根据【{0}】、【工单投料】获取不到对应的仓库".L10nFormat(record.ProductionNote?.Process?.Name));
                    }
                    var callEvent = new RemoteSOEvent();
                    callEvent.OrderType = (int)ShippingOrderTypeEnum.WO;//制造领料
                    callEvent.PriorityType = 0;
                    callEvent.EnterpriseId = record.WoLineSourceIdView;
                    callEvent.ShippingWareHouseId = lastedWareHouse.WarehouseId;
                    callEvent.DeliveryDate = date;
                    callEvent.WorkOrderId = record.WorkOrderId;
                    callEvent.IsWo = true;//创建料转WO对应的出货单
                    callEvent.IsWoShip = true;//生成的SO为产线制造领料
                    // A number is requested from ShippingOrderService for each record, using the
                    // WO order type, before the orders exist. CreateShippingOrderAndFinish later
                    // receives the whole batch.
                    callEvent.ShippingOrderNo = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderNoByOrderType((OrderType)callEvent.OrderType);
                    callEvent.PostingDate = record.PostingDate;
                    // The shipper code depends on the inventory organisation. For the value 1610
                    // it comes from InvReservationController; for any other value it is "*".
                    if (AppRuntime.InvOrg.Value.ToString() == "1610")
                        callEvent.ShipperCode = AppRuntime.Service.Resolve<InvReservationController>().GetInvReservationStorerCode();
                    else
                        callEvent.ShipperCode = "*";
                    var dtlCallEvent = new RemoteSODTLEvent();
                    dtlCallEvent.LineNo = "1";
                    dtlCallEvent.WorkNo = record.WorkOrderNo;
                    dtlCallEvent.ItemId = record.ComponentId ?? 0;
                    dtlCallEvent.ExpectQty = record.FeedQty;

                    #region 对接返回SO
                    // The reservation number and line are copied from the work order's non-deleted
                    // BOM line for the same item. A missing work order, an item id of 0, or no
                    // matching BOM line leaves them empty.
                    if (callEvent.WorkOrderId != null && callEvent.WorkOrderId > 0 && dtlCallEvent.ItemId > 0)
                    {
                        var woBom = Query<CYVIVO.MES.WorkOrders.WorkOrderBom>().Where(p => p.WorkOrderId == callEvent.WorkOrderId
                                                && p.ItemId == dtlCallEvent.ItemId && p.IsDelete != true).FirstOrDefault();
                        if (woBom != null)
                        {
                            dtlCallEvent.ReservationNo = woBom.ReserveNo;
                            dtlCallEvent.ReservationLineNo = woBom.ReserveLineNo;
                        }
                    }
                    #endregion
                    callEvent.DetailList = new List<RemoteSODTLEvent> { dtlCallEvent };
                    workFeedRequest.RemoteSOEventList.Add(callEvent);
                    DB.Update<ProductFeedRecord>().Set(p => p.ShippingOrderNo, callEvent.ShippingOrderNo).Where(p => p.Id == record.Id).Execute();
                }
                // Creates and finishes every shipping order of the batch in one call, inside the
                // same transaction as the record updates.
                AppRuntime.Service.Resolve<ShippingOrderController>().CreateShippingOrderAndFinish(workFeedRequest);

                // 变更SO的更新日期
                foreach (var bill in workFeedRequest.RemoteSOEventList)
                {
                    // After creation, the detail UpdateDate of each order is set to its record's
                    // PostingDate. Orders not found by their number are skipped.
                    var so = Query<ShippingOrder>().Where(p => p.No == bill.ShippingOrderNo).FirstOrDefault();
                    if (so != null)
                    {
                        var dt = bill.PostingDate;
                        DB.Update<ShippingOrderDetail>().Set(p => p.UpdateDate, dt).Where(p => p.ShippingOrderId == so.Id).Execute();
                    }
                }
                scope.Complete();
            }
        }

        /// <summary>
        /// 查询生产机台
        /// </summary>
        /// <param name="ProcessId">工序ID</param>
        /// <param name="pagingInfo">分页器</param>
        /// <param name="key">关键字</param>
        public virtual EntityList<WipResource> GetMachine(double? ProcessId, PagingInfo pagingInfo, string key)
        {
            // Returns a page of machines with view properties. A process id that is neither null
            // nor zero restricts the result to resources joined through ProcessLine to that
            // process. A key other than the empty string adds a filter on Code or Name.
            var queryer = Query<WipResource>();

            EntityList<WipResource> result;
            if (ProcessId != null && ProcessId != 0)
            {
                queryer.LeftJoin<ProcessLine>((x, y) => x.Id == y.LineId)
                .Where<ProcessLine>((x, y) => y.ProcessId == ProcessId);
            }
            if (key != "")
            {
                queryer.Where(p => p.Code.Contains("%" + key + "%") || p.Name.Contains("%" + key + "%"));
            }
            result = queryer.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            return result;
        }

        /// <summary>
        /// 根据条码生成生产投料记录
        /// </summary>
        public virtual void GenerateProductFeedRecord(SilkWOProdNote silkWOProdNote, BusinessTypeEnum businessTypeEnum, LabelData labelData)
        {
            // Each scanned label runs in its own transaction. The silk note's UpdateDate is
            // touched first, then the label is checked, the feed record is created or adjusted,
            // and one FeedRecordDetail is saved.
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("MES"))
            {
                DB.Update<SilkWOProdNote>().Where(p => p.Id == silkWOProdNote.Id).Set(p => p.UpdateDate, DateTime.Now).Execute();

                // 校验该标签是否重复
                var isExist_ = this.Query<FeedRecordDetail>().Where(p => p.LabelNo == labelData.LabelNo && p.BusinessType == businessTypeEnum).Count() > 0;
                if (isExist_)
                {
                    throw new ValidationException("标签[{0}]已经存在[{1}]记录。".L10nFormat(labelData.LabelNo, businessTypeEnum.ToLabel()));
                }

                // Feed records are keyed by note, work order and component item. The first label
                // for a component creates the record, and later labels adjust its quantities.
                var productFeedRecord = this.Query<ProductFeedRecord>()
                .Where(p => p.ProductionNoteId == silkWOProdNote.ProductionNote.Id
                && p.WorkOrderId == silkWOProdNote.WorkOrderId && p.ComponentId == labelData.ItemId).FirstOrDefault();
                if (productFeedRecord == null) // 创建投料记录
                {
                    // The required quantity comes from the work order BOM line for the label's
                    // item. A missing line yields 0 and is rejected together with a zero
                    // requirement, so no record is created for an item with no BOM demand.
                    var reqQty = silkWOProdNote.WorkOrder.BomList.Where(p => p.ItemId == labelData.ItemId)?.FirstOrDefault()?.RequireQty ?? 0;
                    if (reqQty == 0)
                    {
                        throw new ValidationException("工单需求数量为0，请检查工单物料和标签。".L10nFormat());
                    }

                    // A new record starts with FeedQty and TrueFeedQty both equal to the label
                    // quantity, waiting for a check. This branch does not look at the business
                    // type.
                    productFeedRecord = new ProductFeedRecord
                    {
                        ContractNo = silkWOProdNote.ProductionNote.ContractNo,
                        ProductionNoteId = silkWOProdNote.ProductionNote.Id,
                        WorkOrderId = silkWOProdNote.WorkOrderId,
                        ComponentId = labelData.ItemId,
                        NeedQty = reqQty,                                   //需求数量为工单BOM需求数
                        FeedQty = labelData.Qty,                            //实领=订货=投料数量
                        TrueFeedQty = labelData.Qty,                        //投料数量
                        CheckState = CheckStateEnum.WaitCheck,
                        DataSource = DataSourceEnum.LoadingCollection,
                        PostingDate = DateTime.Now
                    };
                    productFeedRecord.GenerateId();
                    RepositoryFactory.Save(productFeedRecord);
                }
                else
                {
                    // 补投：累加投料记录的投料数量
                    if (businessTypeEnum == BusinessTypeEnum.Picking)
                    {
                        DB.Update<ProductFeedRecord>().Where(p => p.Id == productFeedRecord.Id).Set(p => p.FeedQty, p => p.FeedQty + labelData.Qty)
                            .Set(p => p.TrueFeedQty, p => p.TrueFeedQty + labelData.Qty).Execute();
                    }
                    else // 退料操作
                    {
                        // A return may not exceed what is currently fed. With TrueFeedQty at 10, a
                        // return of 4 raises ReturnQty by 4 and lowers TrueFeedQty to 6, while a
                        // return of 12 is rejected. FeedQty is left unchanged.
                        if (productFeedRecord.TrueFeedQty < labelData.Qty)
                        {
                            throw new ValidationException("标签[{0}]数量[{1}]超过工单实际投料数量[{2}]。".L10nFormat(labelData.LabelNo, labelData.Qty, productFeedRecord.TrueFeedQty));
                        }
                        //退料更新投料记录的退料数量和实际投料数量
                        DB.Update<ProductFeedRecord>().Where(p => p.Id == productFeedRecord.Id).Set(p => p.ReturnQty, p => p.ReturnQty + labelData.Qty)
                            .Set(p => p.TrueFeedQty, p => p.TrueFeedQty - labelData.Qty).Execute();
                    }
                }

                // Curvature comes from the item. A value equal to the literal compared below maps
                // to Straight; any other value, including a missing item, maps to Flat. The colour
                // master batch is taken from the item label with this number, if there is one.
                var itemInfo = Query<Item>().Where(p => p.Id == labelData.ItemId).FirstOrDefault();
                var curvature = itemInfo?.Curvature;
                var labelInfo = Query<ItemLabel>().Where(p => p.Label == labelData.LabelNo).FirstOrDefault();

                // 创建投料记录明细
                var inspectonItem = new FeedRecordDetail
                {
                    LabelNo = labelData.LabelNo,
                    BusinessType = businessTypeEnum,
                    ProductId = labelData.ItemId,
                    LotNo = labelData.LotNo,
                    ProductLot = labelData.ProductLot,
                    Qty = labelData.Qty,
                    ProductFeedRecordId = productFeedRecord.Id,

                    BatchCurvature = curvature == "直丝" ? BatchCurvature.Straight : BatchCurvature.Flat,
                    ColorMasterBatch = labelInfo?.ColorMasterBatch
                };
                RepositoryFactory.Save(inspectonItem);

                scope.Complete();
            }
        }

        /// <summary>
        /// 根据ID获取投料记录
        /// </summary>
        /// <param name="productionNoteId">通知单ID</param>
        /// <param name="pagingInfo">分页</param>
        /// <returns></returns>
        public virtual Tuple<List<ProdFeedRecordData>, int> GetProductFeedRecords(double productionNoteId, PagingInfo pagingInfo)
        {
            // Returns one page of the note's feed records as id and component, together with the
            // total count from the paged query.
            var request = Query<ProductFeedRecord>().Where(p => p.ProductionNoteId == productionNoteId).Select(p => new
            {
                ID = p.Id,
                COMPONENT_ID = p.ComponentId,
            }).ToList(pagingInfo);
            var rtn = new List<ProdFeedRecordData>();
            request.ForEach(p => { rtn.Add(new ProdFeedRecordData { Id = p.Id, Component = p.Component, }); });
            return new Tuple<List<ProdFeedRecordData>, int>(rtn, request.TotalCount);
        }

        public virtual Tuple<List<ProdFeedRecordDtlData>, int> GetProductFeedRecordDtls(double parentId, PagingInfo pagingInfo)
        {
            // Returns one page of a feed record's details ordered by lot number, as quantity, lot
            // and product lot, together with the total count.
            var request = Query<FeedRecordDetail>().Where(p => p.ProductFeedRecordId == parentId).Select(p => new
            {
                QTY = p.Qty,
                LOT_NO = p.LotNo,
                Product_Lot = p.ProductLot,
            })
                .OrderBy(p => p.LotNo)
                .ToList(pagingInfo);
            var rtn = new List<ProdFeedRecordDtlData>();
            request.ForEach(p => { rtn.Add(new ProdFeedRecordDtlData { Qty = p.Qty, LotNo = p.LotNo, ProductLot = p.ProductLot, }); });
            return new Tuple<List<ProdFeedRecordDtlData>, int>(rtn, request.TotalCount);
        }

        /// <summary>
        /// 自动投料 胶背工序
        /// </summary>
        public virtual SupermarketGrassNote GluePatrolInspOneStepAutoFeed(string contractNo, string contractLineNo, double? supermarketGrassNoteId, string parentLabel)
        {
            // An explicit supermarket grass note id is used when given; otherwise the note is
            // found by contract number and line. A missing note is rejected. The scan through
            // PdaCollectionController with the parent label then runs, and the note is returned to
            // the caller.
            SupermarketGrassNote note = null;
            if (supermarketGrassNoteId != null)
                note = GetById<SupermarketGrassNote>(supermarketGrassNoteId.Value, new EagerLoadOptions().LoadWithViewProperty());
            else
            {
                note = AppRuntime.Service.Resolve<SupermarketGrassController>().GetSupermarketGrassNote(contractNo, contractLineNo);
            }

            if (note == null)
            {
                throw new ValidationException("提交的背胶明细无法找到相应的超市草通知单，无法自动投料".L10N());
            }

            var validator = AppRuntime.Service.Resolve<PdaCollectionController>();

            validator.ScanSuperMarketGrassNote(note, parentLabel);

            return note;
        }

        /// <summary>
        /// 更新过账日期
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="dateTime"></param>
        public virtual void AdjustPostingDate(List<double> ids, DateTime dateTime)
        {
            // Builds an Id-in-list expression from the ids and sets PostingDate on the matching
            // records in one update, without loading them.
            var expression = ExpressionEx.CreateContainsExpression<ProductFeedRecord>(ids, "x", Entity.IdProperty.Name);

            DB.Update<ProductFeedRecord>().Set(p => p.PostingDate, dateTime).Where(expression).Execute();
        }

        /// <summary>
        /// 获取线边仓库
        /// </summary>
        /// <returns></returns>
        private double GetWarehouseId(double machineId, Process process, BusinessType businessType)
        {
            // Twisting processes always use the virtual-warehouse lineside entry, whatever
            // businessType was passed. Other processes use the entry for the given business type.
            // A missing entry or a WarehouseId of 0 is rejected.
            if (process.PrimaryName == ProcessNameEnum.Twisting) //若为捻线生成虚仓入库单
            {
                var vsSideWarehouse = AppRuntime.Service.Resolve<LinesideWarehouseController>().GetLinesideWarehouse(machineId, process.Id, BusinessType.VsSideWarehouse);
                if (vsSideWarehouse == null || vsSideWarehouse.WarehouseId == 0)
                {
                    throw new ValidationException("产线线边仓未找到虚仓入库仓库配置，请配置".L10N());
                }
                return vsSideWarehouse.WarehouseId;
            }
            var lineside = AppRuntime.Service.Resolve<LinesideWarehouseController>().GetLinesideWarehouse(machineId, process.Id, businessType);
            if (lineside == null || lineside.WarehouseId == 0)
            {
                throw new ValidationException("产线线边仓未找到[{0}]仓库配置，请配置".L10nFormat(businessType.ToLabel()));
            }
            else
            {
                return lineside.WarehouseId;
            }
        }

        public virtual List<FeedRecordDetailData> GetFeedRecordDetailData(string itemCode, string lotCode)
        {
            // Matches details by product code and lot. Every result carries the requested lot code
            // rather than the stored one, together with its label number.
            IEntityQueryer<FeedRecordDetail> queryer = Query<FeedRecordDetail>().Where(p => p.Product.Code == itemCode && p.LotNo == lotCode);
            var list = queryer.ToList(new EagerLoadOptions().LoadWithViewProperty());
            var rtn = new List<FeedRecordDetailData>();
            foreach (var entity in list)
            {
                rtn.Add(new FeedRecordDetailData
                {
                    LotNo = lotCode,
                    LabelNo = entity.LabelNo
                });
            }

            return rtn;
        }

        public virtual List<FeedRecordDetailData> GetFeedRecordDetail(List<string> LabelNos)
        {
            // Returns one entry for each stored detail whose label number is in the list, so a
            // label with several details appears more than once.
            IEntityQueryer<FeedRecordDetail> queryer = Query<FeedRecordDetail>().Where(p => LabelNos.Contains(p.LabelNo));
            var list = queryer.ToList(new EagerLoadOptions().LoadWithViewProperty());
            var rtn = new List<FeedRecordDetailData>();
            foreach (var entity in list)
            {
                rtn.Add(new FeedRecordDetailData
                {
                    LabelNo = entity.LabelNo
                });
            }
            return rtn;
        }

        /// <summary>
        /// 获取 生产投料记录 上料批次 分组id
        /// </summary>
        public virtual EntityList<FeedRecordDtlLotViewModel> GetFeedRecordDtlLotViewModels(double productionNoteId, PagingInfo pagingInfo)
        {
            // Takes the note's picking details that have both a label and a product lot, and joins
            // each to the item label with the same number. Rows are grouped by product, lot,
            // colour master batch, work group and machine, so each group becomes one row. Groups
            // are ordered by specification and lot, then paged.
            var list = this.Query<PrintFeedRecordDetail>()
                                .Where(p => p.ProductFeedRecord.ProductionNoteId == productionNoteId
                                            && p.LabelNo != null && p.ProductLot != null
                                            && p.BusinessType == BusinessTypeEnum.Picking)
                                .Join<ItemLabel>("i", (p, i) => p.LabelNo == i.Label)
                                .Select((p, i) => new
                                {
                                    PRODUCT_CODE = p.Product.Code,
                                    PRODUCT_NAME = p.Product.Name,
                                    SPECIFICATION_MODEL = p.Product.SpecificationModel,
                                    PRODUCT_LOT = p.ProductLot,
                                    COLOR_MASTER_BATCH_VIEW = i.ColorMasterBatch,
                                    WORK_GROUP_ID_VIEW = i.WorkGroupId,
                                    WORK_GROUP_NAME_VIEW = i.WorkGroup.Name,
                                    MACHINE_CODE_VIEW = i.Machine.Code,
                                })
                                .GroupBy((p, i) => new
                                {
                                    PRODUCT_CODE = p.Product.Code,
                                    PRODUCT_NAME = p.Product.Name,
                                    SPECIFICATION_MODEL = p.Product.SpecificationModel,
                                    PRODUCT_LOT = p.ProductLot,
                                    COLOR_MASTER_BATCH_VIEW = i.ColorMasterBatch,
                                    WORK_GROUP_ID_VIEW = i.WorkGroupId,
                                    WORK_GROUP_NAME_VIEW = i.WorkGroup.Name,
                                    MACHINE_CODE_VIEW = i.Machine.Code,
                                })
                                .OrderBy(p => new { SpecificationModel = p.SpecificationModel, ProductLot = p.ProductLot })
                                .ToList(pagingInfo);

            #region 分组查询名称
            //获取班组
            var workGroupIds = list.Where(p => p.WorkGroupIdView != 0).Select(p => p.WorkGroupIdView).Distinct().ToList();

            // Work group aliases are fetched in one query for the distinct non-zero ids on this
            // page, then matched per row. A row whose group is not found gets a null WorkGroup.
            var workGroups = Query<WorkGroup>().Where(p => workGroupIds.Contains(p.Id)).Select(p => new
            {
                Id = p.Id,
                Alias = p.Alias
            }).ToList();

            #endregion

            var rtn = new EntityList<FeedRecordDtlLotViewModel>();
            list.ForEach(p =>
            {
                rtn.Add(new FeedRecordDtlLotViewModel()
                {
                    ProductCode = p.ProductCode,
                    ProductName = p.ProductName,
                    ProductLot = p.ProductLot,
                    ColorMasterBatch = p.ColorMasterBatchView,
                    WorkGroup = workGroups.FirstOrDefault(x => x.Id == p.WorkGroupIdView)?.Alias.ToString(),
                    Machine = p.MachineCodeView,
                });
            });

            // The total count is taken from the grouped query, so paging reflects all groups and
            // not just this page.
            rtn.TotalCount = list.TotalCount;
            return rtn;
        }

        /// <summary>
        ///  联查投料系
        /// </summary>
        public virtual EntityList<FeedRecordDetail> GetList(FeedRecordDetailCriteria criteria)
        {
            // Returns an empty list when the note does not exist or has no feed records.
            var result = new EntityList<FeedRecordDetail>();//结果
            var queryOption = new EagerLoadOptions();
            queryOption.LoadWithViewProperty();
            var productionNote = Query<ProductionNote>().Where(p => p.Id == (criteria.ProductionNoteId)).FirstOrDefault();
            if (productionNote != null)
            {

                var productFeedRecordIds = Query<ProductFeedRecord>().Where(p => p.ProductionNoteId == productionNote.Id).ToList().Select(p => p.Id).Distinct().ToList();
                if (productFeedRecordIds.Count > 0)
                {
                    // Optional filters apply for curvature and product lot. After them, IsFlat
                    // keeps only Flat details; otherwise every non-Flat detail is kept, including
                    // those with no curvature.
                    var queryer = Query<FeedRecordDetail>()
                        .Where(x => productFeedRecordIds.Contains(x.ProductFeedRecordId))
                        .WhereIf(criteria.BatchCurvature != null, p => p.BatchCurvature == criteria.BatchCurvature)
                        .WhereIf(criteria.ProductLot.IsNotEmpty(), p => p.ProductLot.Contains(criteria.ProductLot));
                    if (criteria.IsFlat)
                    {
                        queryer.Where(p => p.BatchCurvature == BatchCurvature.Flat);
                    }
                    else
                    {
                        queryer.Where(p => (p.BatchCurvature != BatchCurvature.Flat || p.BatchCurvature == null));
                    }
                    var list = queryer.ToList(criteria.PagingInfo, queryOption);
                    //增加管理标签的方案
                    var labelNos = list.Select(p => p.LabelNo).Distinct().ToList();
                    var itemLabels = new EntityList<ItemLabel>();
                    var labelExList = new EntityList<PackingLabelEx>();
                    // Item labels and packing labels for the page's label numbers are fetched in
                    // bulk through SplitContains. The loop below then matches them in memory
                    // instead of querying once per row.
                    if (labelNos.Any())
                    {
                        itemLabels = labelNos.SplitContains<ItemLabel, string>(label =>
                        {
                            return Query<ItemLabel>().Where(m => label.Contains(m.Label)).ToList(new EagerLoadOptions());
                        });

                        labelExList = labelNos.SplitContains<PackingLabelEx, string>(label =>
                        {
                            return Query<PackingLabelEx>().Where(m => label.Contains(m.No)).ToList(new EagerLoadOptions());
                        });
                    }

                    if (list != null)
                    {
                        foreach (var entity in list)
                        {
                            // Scheme name and code come from the item label when one exists,
                            // otherwise from the packing label. The colour master batch is filled
                            // only when the detail has none. The machine code shown always comes
                            // from the item label.
                            var itemLabel = itemLabels.FirstOrDefault(p => p.Label == entity.LabelNo);
                            if (!entity.LabelNo.IsNullOrEmpty())
                            {
                                var labelEx = labelExList.FirstOrDefault(p => p.No == entity.LabelNo);
                                if (itemLabel != null)
                                {
                                    entity.ProductionScheme = itemLabel.ProductionUsagePlan?.Name;
                                    entity.ProductionSchemeCode = itemLabel.ProductionUsagePlan?.Code;
                                    if (entity.ColorMasterBatch.IsNullOrEmpty())
                                    {
                                        entity.ColorMasterBatch = itemLabel.ColorMasterBatch;
                                    }
                                }
                                else
                                {
                                    if (labelEx != null)
                                    {
                                        entity.ProductionScheme = labelEx.ProductionUsagePlan?.Name;
                                        entity.ProductionSchemeCode = labelEx.ProductionUsagePlan?.Code;
                                        if (entity.ColorMasterBatch.IsNullOrEmpty())
                                        {
                                            entity.ColorMasterBatch = labelEx.ColorMasterBatch;
                                        }
                                    }
                                }
                            }
                            entity.MachineCodeShow = itemLabel?.Machine?.Code;
                        }
                        result.AddRange(list);
                        result.SetTotalCount(list.TotalCount);
                        result.MarkSaved();
                    }
                }
            }
            //获取总数
            if (result.Count() > 0)
            {
                // The total is never smaller than the number of rows returned. For example, a
                // reported total of 0 with 5 rows becomes 5.
                result.SetTotalCount(Math.Max(result.TotalCount, result.Count()));
            }
            return result;
        }

        public virtual void CreateProductFeedRecord(double woId, List<string> noList)
        {
            // Uses the first silk note for the work order, and the packing label serials whose Sn
            // is in the list. A number with no matching serial produces nothing.
            var silkWOProdNote = Query<SilkWOProdNote>().Where(p => p.WorkOrderId == woId).FirstOrDefault();

            var labelSNs = this.Query<PackingLabelSn>().Where(s => noList.Contains(s.Sn)).ToList(new EagerLoadOptions().LoadWithViewProperty());

            foreach (var labelSn in labelSNs)
            {
                // Serials that already have a picking detail are skipped here, so the duplicate
                // check in GenerateProductFeedRecord does not throw for them. Each remaining
                // serial is fed as picking in its own call, which opens its own transaction.
                var isExist = this.Query<FeedRecordDetail>().Where(p => p.LabelNo == labelSn.Sn && p.BusinessType == BusinessTypeEnum.Picking).Count() > 0;
                if (isExist)
                {
                    continue;
                }
                GenerateProductFeedRecord(silkWOProdNote, BusinessTypeEnum.Picking
                    , new LabelData
                    {
                        ItemId = labelSn.ItemId,
                        LabelNo = labelSn.Sn,
                        LotNo = labelSn.Lot,
                        ProductLot = labelSn.ProductBatch,
                        Qty = labelSn.Qty
                    });
            }
        }

        #region 退料变更投料系
        /// <summary>
        /// MES退料变更投料系
        /// </summary>
        /// <param name="entity"></param>
        public virtual void ReturnMatFeed(ItemLabel entity, BusinessTypeEnum businessType)
        {
            // Resolves a location code from the business type: Returning and GummedReturn map to
            // Y-BGSL01, and every other type maps to Y-BGBL51. The label is validated against that
            // code through ItemLabelController, then attached with the volume quantity as transfer
            // data and handed to CreateWorkOrderFeedEx. Any failure is logged and rethrown as an
            // ExtensibleException prefixed with the label number.
            try
            {
                // 获取处所标识
                var workorderProcode = GetSourceLogic(businessType);

                var impWM = new ItemLabelController();
                var label = impWM.ValidateAndReturnImpLabel(entity.Label, workorderProcode);
                var data = new { Label = label, OrderQty = entity.VolumeQty };
                entity.SetTransferData(data);
                LogProvider.Logger.Info("Operator_039|ReceiveMatFeedSin", $"退料变更投料系 执行投料系逻辑对接。传递参数：\r\n{JsonConvertUtility.SerializeObject(data)}");
                this.CreateWorkOrderFeedEx.Handle(workorderProcode, entity,
                    DONeed.DONeedWmsLPS.LPSExecutionType.NormalFirst, LPSRedoType.First);
                LogProvider.Logger.Info("Operator_039|ReceiveMatFeedSin", $"退料变更投料系 执行投料系逻辑对接。结束：\r\n{JsonConvertUtility.SerializeObject(data)}");

            }
            catch (Exception ex)
            {
                LogProvider.Logger.Info("Operator_039|ReceiveMatFeedSin", $"MES退料投料系失败：{ex.ToStringSafe()}");
                throw new ExtensibleException($"{entity.Label}标签退料投料系失败{ex.Message}", false);
            }
        }

        /// <summary>
        /// 获取处所标识
        /// </summary>
        private string GetSourceLogic(BusinessTypeEnum businessType)
        {
            // 退料、退胶
            return businessType == BusinessTypeEnum.Returning || businessType == BusinessTypeEnum.GummedReturn ? "Y-BGSL01" : "Y-BGBL51";
        }
        #endregion
    }
}
