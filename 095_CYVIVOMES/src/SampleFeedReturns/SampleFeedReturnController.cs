/*
 * Creates and weighs return labels for sample yarn, then moves the returned weight back into
 * stock. CreateReturnItemLabels checks the input and works out the tare weight. It copies
 * production data from the source label and saves a new ItemLabel with a generated number and the
 * next volume sequence for its item and lot. SampleProduceWeigh must run on a label that already
 * exists. Inside a "MES" transaction it writes gross and net weight, then calls
 * ProduceWeighMaterialReturn. That method picks a lineside warehouse by sample type and splits the
 * net weight across in-stock serial records. When a transfer warehouse is configured, it also
 * creates a transfer-in order through CreatetFinInAllocate.
 */
using System;
using LinesideWarehouseBusinessType = CYVIVO.LES.LinesideWarehouses.Enums.BusinessType;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.WMS;
using CYVIVO.Common.NumberRules;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Packages.ItemLabels.Configs;
using CYVIVO.MES.SilkWorkOrders.Datas;
using CYVIVO.MES.ProductFeedRecords.ViewModels;
using CYVIVO.Data.Transaction;
using CYVIVO.Data;
using CYVIVO.Resources.WipResources;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.Rbac.InvOrgs;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Rbac;
using CYVIVO.Resources.Employees;
using CYVIVO.Items.AuxWeights;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Warehouses;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Inventory;
using CYVIVO.LES.LinesideWarehouses;
using CYVIVO.Inventory.Onhands;
using CYVIVO.WMS.Labels;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Commom;
using CYVIVO.EventMessages.WMS.Inventory;
using CYVIVO.Tech.Processs;
using SourceType = CYVIVO.Inventory.Task.SourceType;

namespace CYVIVO.MES.SampleFeedReturns
{
    /// <summary>
    /// 样品退纱上料控制器
    /// </summary>
    public class SampleFeedReturnController : DomainController
    {
        #region 公共
        /// <summary>
        /// 获取工序 CR
        /// </summary>
        /// <returns></returns>
        public virtual Process GetProcess()
        {
            // Returns null when no process has the code "CR", so callers must check the result.
            return Query<Process>().Where(p => p.Code == "CR").FirstOrDefault();
        }
        /// <summary>
        /// 获取物料标签生成规则
        /// </summary>
        /// <returns>物料标签生成规则主键</returns>
        private double GetItemLabelNoRule()
        {
            // The config is keyed on the ItemLabel type, so every return label uses the same
            // numbering rule.
            var focusCfg = ConfigService.GetConfig<ItemLabelNoConfigValue>(new ItemLabelNoConfig(), typeof(ItemLabel));
            // Throws when the config or its barcode rule is missing. The number rule id it returns
            // is later passed to NumberRuleController.GenerateSegment.
            if (focusCfg is null || focusCfg.BacodeRule is null) { throw new ValidationException("未找到物料标签标签号生成规则,请检查规则配置".L10N()); }
            return focusCfg.NumberRuleId.Value;
        }
        #region 创建退纱条码
        /// <summary>
        /// 退样品纱创建条码-输出ViewModel合法性校验
        /// </summary>
        /// <param name="feedDtlReturnItemVm"></param>
        private void ValidFeedDtlReturnItem(FeedDtlReturnItemViewModel feedDtlReturnItemVm)
        {
            // Zero is accepted for both counts and only negatives are rejected, because both feed
            // the tare sum in CreateReturnItemLabels.
            if (feedDtlReturnItemVm is null) throw new ValidationException("样品退纱ViewModel 为空".L10N());
            if (feedDtlReturnItemVm.CliqueQty < 0) throw new ValidationException("[团数]不能为负数".L10N());
            if (feedDtlReturnItemVm.OtherWeight < 0) throw new ValidationException("[其他重量]不能为负数".L10N());
        }
        /// <summary>
        /// Looks up the same label number in two places. The ItemLabel result may be null and is
        /// not checked, but a missing packing label, item, process, inventory org or factory each
        /// throws a ValidationException.
        /// </summary>
        private void GetReturnItemInfo(string LabelNo, out ItemLabel itemLabel, out PackingLabelEx sourceLabel, out Process pro, out Enterprise ent)
        {
            sourceLabel = null;
            itemLabel = Query<ItemLabel>().Where(p => p.Label == LabelNo).FirstOrDefault();
            var loadOps = new EagerLoadOptions();
            // Item is eager-loaded because CreateReturnItemLabels reads
            // packingLabel.Item.ItemGroupId and UnitId.
            loadOps.LoadWith(PackingLabel.ItemProperty);
            sourceLabel = Query<PackingLabelEx>().Where(p => p.No == LabelNo).FirstOrDefault(loadOps);
            if (sourceLabel == null) throw new ValidationException("标签查询[{0}]不存在".L10nFormat(LabelNo));
            if (sourceLabel.ItemId is null || sourceLabel.ItemId <= 0) throw new ValidationException("标签查询[{0}]没有关联物料".L10nFormat(LabelNo));
            // This process is used only as a fallback ProcessId when the packing label carries
            // none.
            pro = Query<Process>().Where(p => p.Code == "JN").FirstOrDefault();
            if (pro == null) throw new ValidationException("没有找到工序[JN]");
            InvOrg invOrg = Query<InvOrg>().Where(p => p.Code == AppRuntime.InvOrg.Value).FirstOrDefault();
            if (invOrg == null) throw new ValidationException("库存组织[{0}]不存在".L10nFormat(AppRuntime.InvOrg.Value));
            // The factory must match the runtime inventory org code both as its Code and as its
            // InvOrgId.
            ent = Query<Enterprise>().Where(p => p.Code == Convert.ToString(invOrg.Code) && p.InvOrgId == invOrg.Code).FirstOrDefault();
            if (ent == null) throw new ValidationException("没有找到工厂");
        }
        /// <summary>
        /// 退样品纱创建条码
        /// </summary>
        /// <param name="feedDtlReturnItemVm">样品投料记录输出项ViewModel</param>
        public virtual EntityList<ItemLabel> CreateReturnItemLabels(FeedDtlReturnItemViewModel feedDtlReturnItemVm)
        {
            // Runs first so the null and negative checks happen before any field is read or any
            // number is generated.
            ValidFeedDtlReturnItem(feedDtlReturnItemVm);
            // The machine resource with code "Y00" becomes both MachineId and ReturnMachineId of
            // the new label.
            var wipRes = Query<WipResource>().Where(p => p.Code == "Y00").FirstOrDefault();
            if (wipRes == null)
            {
                throw new ValidationException("获取机台号Y00失败！".L10N());
            }
            #region 重量记录
            // Tare is the barrel weight times the clique count, plus the tray weight, plus other
            // weight. For example, barrel 0.5, 4 cliques, tray 2 and other 0.3 give 0.5*4+2+0.3 =
            // 4.3. IngotBarrel and Tray must be non-null here.
            feedDtlReturnItemVm.TareWeight = feedDtlReturnItemVm.IngotBarrel.Weight * feedDtlReturnItemVm.CliqueQty + feedDtlReturnItemVm.Tray.Weight + feedDtlReturnItemVm.OtherWeight;
            #endregion
            #region 校验
            // Despite its name, this holds the number rule id, not a label number.
            var LabelNo = GetItemLabelNoRule();
            ItemLabel temp_item;
            PackingLabelEx packingLabel;
            Process process;
            Enterprise ent;
            GetReturnItemInfo(feedDtlReturnItemVm.LabelNo, out temp_item, out packingLabel, out process, out ent);
            #endregion
            var itemLabel = new ItemLabel();
            itemLabel.SampleLabelNo = feedDtlReturnItemVm.LabelNo;
            // Only Type "1", "2" and "3" set SampleLabelType. Any other value leaves it unset, and
            // ProduceWeighMaterialReturn then searches lineside warehouses with an empty process
            // code.
            if (feedDtlReturnItemVm.Type == "1")
            {
                itemLabel.SampleLabelType = "样品草丝";
            }
            if (feedDtlReturnItemVm.Type == "2")
            {
                itemLabel.SampleLabelType = "样品大货";
            }
            if (feedDtlReturnItemVm.Type == "3")
            {
                itemLabel.SampleLabelType = "图案草";
            }

            // Generates one number from the rule. This happens outside the save transaction below.
            itemLabel.Label = Service.Resolve<NumberRuleController>().GenerateSegment(LabelNo, 1, null).FirstOrDefault();//退料标签
            itemLabel.BusinessType = ItemLabelBusinessType.Feedback;
            itemLabel.ContractNo = "";
            // The packing label's own process takes priority, and the process found in
            // GetReturnItemInfo is the fallback.
            itemLabel.ProcessId = packingLabel.ProcessId ?? process.Id;
            itemLabel.WorkOrderId = packingLabel.WorkOrderId;//退料标签
            itemLabel.ItemGroupId = packingLabel.Item.ItemGroupId;
            itemLabel.Specification = packingLabel.ItemSpecificationModel;
            // Null when the current identity has no Employee record.
            itemLabel.WorkGroupId = RF.GetById<Employee>(AppRuntime.IdentityId)?.WorkGroupId;
            itemLabel.UnitId = packingLabel.Item.UnitId;
            itemLabel.VolumeQty = feedDtlReturnItemVm.CliqueQty;
            // Fixture and barrel names are looked up only for positive ids. Otherwise they stay
            // unset.
            if (feedDtlReturnItemVm.TrayId > 0)
            {
                itemLabel.FixtureType = RF.GetById<AssistWeight>(feedDtlReturnItemVm.TrayId)?.Name;
            }
            if (feedDtlReturnItemVm.IngotBarrelId > 0)
            {
                itemLabel.IngotCylinderType = RF.GetById<AssistWeight>(feedDtlReturnItemVm.IngotBarrelId)?.Name;
            }
            itemLabel.TareWeight = feedDtlReturnItemVm.TareWeight;
            itemLabel.IsInspection = false;
            itemLabel.IsReproduction = false;
            itemLabel.FactoryId = ent.Id;
            // Qty stays 0 until SampleProduceWeigh sets it to the rounded net weight.
            itemLabel.Qty = 0;//不关联工单

            // An existing ItemLabel with the same number wins over the packing label. Only that
            // branch copies ProductionNoteNo.
            if (temp_item != null)
            {
                itemLabel.ItemId = temp_item.ItemId;
                itemLabel.ProductionNoteNo = temp_item.ProductionNoteNo;
                itemLabel.ColorMasterBatch = temp_item.ColorMasterBatch;
                itemLabel.ProductionDate = temp_item.ProductionDate;
                itemLabel.ProductionUsagePlanId = temp_item.ProductionUsagePlanId;
            }
            else
            {
                itemLabel.ItemId = packingLabel.ItemId ?? 0;
                itemLabel.ColorMasterBatch = packingLabel.ColorMasterBatch;
                itemLabel.ProductionDate = packingLabel.ProductionDate;
                itemLabel.ProductionUsagePlanId = packingLabel.ProductionUsagePlanId;
            }
            itemLabel.MachineId = wipRes.Id;
            itemLabel.IsOpening = YesNo.Yes;
            itemLabel.ProductBatch = packingLabel.ProductBatch;
            itemLabel.Lot = packingLabel.Lot;

            #region 退料机台、工序

            // The return machine is the "Y00" resource. The return process comes from the view
            // model, not from the process found above.
            itemLabel.ReturnMachineId = itemLabel.MachineId;
            itemLabel.ReturnProcessId = feedDtlReturnItemVm.ProcessId;

            #endregion
            #region 分卷序号
            // The next volume number is one more than the largest numeric VolumeNoSortie among
            // labels with the same item and lot, or 1 if there is none. For example, existing "3",
            // "7" and "A" parse to 3 and 7 ("A" is skipped), so the new value is "8".
            var VolumeNoSort = Query<ItemLabel>()
                .Where(p => p.ItemId == itemLabel.ItemId && p.Lot == itemLabel.Lot && p.VolumeNoSortie != null)
                .Select(p => new { Volume_No_Sortie = p.VolumeNoSortie }).ToList().Select(p => p.VolumeNoSortie).Where(p => double.TryParse(p, out _)).Select(Convert.ToDouble).ToList();
            double VolumeNoSort_max = VolumeNoSort.Any() ? VolumeNoSort.Max() + 1 : 1;
            itemLabel.VolumeNoSortie = VolumeNoSort_max.ToString();
            #endregion
            var itemLabelController = Service.Resolve<ItemLabelController>();
            // Prefix and VolumeSeqNo are both derived from the new volume number by
            // ItemLabelController.
            itemLabel.Prefix = itemLabelController.GetPrefix(itemLabel.VolumeNoSortie);
            itemLabel.VolumeSeqNo = $"{itemLabel.Prefix}{itemLabelController.GetVolumeSeqNo(itemLabel.VolumeNoSortie)}";
            itemLabel.InspectionResult = InspectionResult.Qualified;
            // Only the save is inside the transaction. Number generation and all lookups have
            // already run.
            using (var tran = DbAccesserFactory.TransactionScope("MES"))
            {
                RepositoryFactory.Save(itemLabel);
                tran.Complete();
            }
            return new EntityList<ItemLabel>
            {
                itemLabel
            };
        }
        #endregion
        /// <summary>
        /// 样品退纱称重
        /// </summary>
        /// <param name="itemLabel">条码</param>
        /// <param name="data">数据 </param>
        /// <returns></returns>
        public virtual ItemLabel SampleProduceWeigh(ItemLabel itemLabel, SubmitLabelData data, double? StorageWarehouseId)
        {
            // The reported quantity is taken as the gross weight.
            var agrossWeight = data.ReportQty;
            decimal netWeight;

            using (var tran = DbAccesserFactory.TransactionScope("MES"))
            {
                // UpdateDate is touched and the label is then reloaded. TareWeight and every field
                // passed on below therefore come from the database, not from the caller's object.
                DB.Update<ItemLabel>().Where(p => p.Id == itemLabel.Id)//更新条码的回写时间
            .Set(p => p.UpdateDate, DateTime.Now)
            .Execute();
                itemLabel = RF.GetById<ItemLabel>((double)itemLabel.Id);
                var concat = agrossWeight;
                var concat2 = itemLabel.TareWeight;
                // Net is gross minus tare, or 0 if either is null. It is then rounded to a whole
                // number with banker's rounding. For example, gross 12.6 and tare 4.3 give 8.3,
                // which rounds to 8. Gross 4.7 and tare 4.3 give 0.4, which rounds to 0 and is
                // rejected below.
                netWeight = concat - concat2 ?? 0;
                netWeight = Math.Round(netWeight);
                if (netWeight <= 0)
                {
                    throw new ValidationException("称重数据错误，请重新称重确认。".L10N());
                }

                // Qty is set to the net weight as well, so the label's quantity equals its weighed
                // net.
                var setter = DB.Update<ItemLabel>().Where(p => p.Id == itemLabel.Id)
                                .Set(p => p.GrossWeight, agrossWeight)
                                .Set(p => p.NetWeight, netWeight)
                                .Set(p => p.IsAutoWeight, data.IsAutoWeight)
                                .Set(p => p.Qty, netWeight);
                // The warehouse is overwritten only when a storage warehouse id is passed.
                if (StorageWarehouseId.HasValue) setter.Set(p=>p.WarehouseId, StorageWarehouseId);
                setter.Execute();
                // The in-memory entity mirrors the direct update and is then marked saved, so it
                // is not treated as having pending changes.
                itemLabel.GrossWeight = agrossWeight;
                itemLabel.NetWeight = netWeight;
                itemLabel.Qty = netWeight;
                itemLabel.IsAutoWeight = data.IsAutoWeight;
                itemLabel.WarehouseId = StorageWarehouseId.HasValue ? StorageWarehouseId : itemLabel.WarehouseId;
                itemLabel.MarkSaved();
                // Runs inside the same transaction, so a failure while returning material rolls
                // back the weight update.
                ProduceWeighMaterialReturn(itemLabel, netWeight);

                tran.Complete();
            }
            return itemLabel;
        }
        #region 样品退纱投料 加工后称重
        /// <summary>
        /// 样品加工后称重生成调拨退料
        /// </summary>
        /// <param name="itemLabel">退料条码</param>
        /// <param name="netWeight">净重</param>
        private void ProduceWeighMaterialReturn(ItemLabel itemLabel, decimal netWeight)
        {
            //判断条码生成对应工序的线边仓
            var ProcessCode = "";
            // The first two sample types (Type "1" and "2") map to process code "YP", the third to
            // "TAC", and anything else to an empty code.
            if (itemLabel.SampleLabelType == "样品草丝" || itemLabel.SampleLabelType == "样品大货")
            {
                ProcessCode = "YP";
            }
            if (itemLabel.SampleLabelType == "图案草")
            {
                ProcessCode = "TAC";
            }
            var packLable = Query<PackingLabelEx>().Where(p => p.No == itemLabel.SampleLabelNo).FirstOrDefault();
            var q = Query<LinesideWarehouse>().Where(p => p.BusinessType == LinesideWarehouseBusinessType.FirstDetection && p.Process.Code == ProcessCode);//检验结果合格、让步的才能退料
            if (itemLabel.SampleLabelType == "样品草丝") { q.Where(p => p.InspectionResult == InspectionResult.Qualified); }
            if (itemLabel.SampleLabelType == "样品大货") { q.Where(p => p.InspectionResult == InspectionResult.Concession); }
            var linesideWarehouse = q.LoadWithViewProperty().FirstOrDefault();

            // A usable lineside config needs a nonzero warehouse and a non-null, nonzero storage
            // location, otherwise the return stops here.
            if (linesideWarehouse is null || linesideWarehouse.WarehouseId == 0 || linesideWarehouse.StorageLocationId == 0 || linesideWarehouse.StorageLocationId == null) throw new ValidationException("产线线边仓未找到工序" + ProcessCode + "的仓库、库位配置，请维护。");
            #region 获取退料库存分配条件对象
            //有点行对应库存
            var onhandInpt = new OnhandParamInfo();
            // Only when the source packing label has an item and a Scapped log entry are item, lot
            // and batch taken from the packing label. In every other case they come from the
            // return label. Colour master batch always comes from the return label, the warehouse
            // is always the lineside warehouse, and the quantity is always the net weight.
            if (packLable != null && packLable.ItemId > 0)
            {
                var src_LotLineSortie = Query<PackingLabelLog>().Where(p => p.PackingLabelId == packLable.Id && p.OperateType == PackingLabelOperateType.Scapped).FirstOrDefault();//出库条码
                if (src_LotLineSortie != null)
                {
                    onhandInpt = new OnhandParamInfo()
                    {
                        ItemId = Convert.ToDouble(packLable.ItemId),
                        LotCode = packLable.Lot,
                        ProductBatch = packLable.ProductBatch,
                        ColorMasterBatch = itemLabel.ColorMasterBatch,//用标签上的颜色母粒
                        WarehouseId = linesideWarehouse.WarehouseId,
                        Qty = netWeight
                    };
                }
                else
                {
                    //无对应库存
                    onhandInpt = new OnhandParamInfo()
                    {
                        ItemId = itemLabel.ItemId,
                        LotCode = itemLabel.Lot,
                        ProductBatch = itemLabel.ProductBatch,
                        ColorMasterBatch = itemLabel.ColorMasterBatch,
                        WarehouseId = linesideWarehouse.WarehouseId,
                        Qty = netWeight
                    };
                }
            }
            else 
            {
                //对应样品无库存，按Cs投料记录的批次退料
                onhandInpt = new OnhandParamInfo()
                {
                    ItemId = itemLabel.ItemId,
                    LotCode = itemLabel.Lot,
                    ProductBatch = itemLabel.ProductBatch,
                    ColorMasterBatch = itemLabel.ColorMasterBatch,
                    WarehouseId = linesideWarehouse.WarehouseId,
                    Qty = netWeight
                };
            }
            #endregion

            // Splits the net weight across in-stock serial records of the source sample label. It
            // throws if their total is too small.
            var LabelInfos = GetSubtractionPackingLabelSnsN(onhandInpt, itemLabel.SampleLabelNo);
            if (LabelInfos.Count == 0) throw new ValidationException("退料数量大于投料数量，不允许退料".L10N());
            var importer = Service.Resolve<PackingLabelExController>();

            // The return label and the per-serial deductions go to PackingLabelExController
            // together.
            importer.TuftingReturnCreatePackingLabel(itemLabel, LabelInfos);

            #region 按产线线边仓的调拨退料仓和收货库位生成调拨入库单

            // A transfer-in order is created only when the lineside config has both an allocate
            // warehouse id and the loaded warehouse.
            if (linesideWarehouse.AllocateWarehouseId != null && linesideWarehouse.AllocateWarehouse != null)
            {
                // Falls back to the label's own number when it has no parent label.
                var parentLabel = itemLabel.ParentLabel.IsNullOrEmpty() ? itemLabel.Label : itemLabel.ParentLabel;

                CreatetFinInAllocate(new List<string>() { itemLabel.Label }, parentLabel, linesideWarehouse, OnhandMoveType.LinesToMaterial, itemLabel.ReturnProcessId);

            }
            #endregion
        }
        #region 从SubtractionPackingLabelSn拷的
        /// <summary>
        /// Gets the subtraction packing label snsN.
        /// </summary>
        /// <param name="param">param</param>
        /// <param name="SampleLabelNo">样品标签号</param>
        /// <returns>扣减的标签信息</returns>
        private List<LabelInfo> GetSubtractionPackingLabelSnsN(OnhandParamInfo param,string SampleLabelNo)
        {
            var loadOps = new EagerLoadOptions();
            loadOps.LoadWithViewProperty();
            // Joins each serial to its on-hand row by warehouse, location, LPN, storer, state,
            // project and task, and to its packing label. Only non-scrapped labels with quantity
            // above zero and the given number qualify. Each on-hand row must on its own have at
            // least the requested available quantity and match the item, warehouse, lot, batch and
            // colour master batch.
            var list = DB.Query<PackingLabelSn>("d")
            .Where(p => p.SNState == PackingLabelState.InStock)
            .Join<LotLpnOnhand>("o", (d, o) => d.WarehouseId == o.WarehouseId && d.StorageLocationId == o.StorageLocationId && d.Lpn == o.Lpn && d.StorerCode == o.StorerCode && d.OnhandState == (OnhandState)o.State && d.ProjectNo == o.ProjectNo && d.TaskNo == o.TaskNo)
            .Join<PackingLabelEx>("l", (d, l) => d.PackingLabelId == l.Id)
            .Where<PackingLabelEx, LotLpnOnhand>((d, l, o) =>
                l.Lot == o.LotCode && l.ItemId == o.ItemId &&
                (!l.IsScrapped) && l.Qty > 0 && l.No == SampleLabelNo &&
                o.AvailableQty >= param.Qty && o.ItemId == param.ItemId &&
                o.WarehouseId == param.WarehouseId && o.Lot.LotAtt04 == param.ProductBatch && o.LotCode == param.LotCode && l.ColorMasterBatch
                == param.ColorMasterBatch)//非报废、可用的标签,筛选条件三个：物料、批次、颜色母粒
                .OrderByDescending(p => p.Qty).ToList(null, loadOps);

            // Serials are sorted largest first, so the loop below uses as few of them as possible.
            var LabelInfos = new List<LabelInfo>();

            //投料总量判断
            var Qty = param.Qty;
            // Checks the total of the matching serials before any deduction is planned.
            if (Qty > list.Sum(p => p.Qty)) throw new ValidationException("库存可拆分投料条码数量少于扫描条码数量。");

            // A greedy split. For example, with 10 needed and serials of 6, 5 and 2: take 6
            // (IsScrap true), then 4 of the 5 (IsScrap false), and stop without touching the 2.
            foreach (var item in list)
            {
                var QtytoSub = item.Qty >= Qty ? Qty : item.Qty;
                Qty = item.Qty >= Qty ? 0 : (Qty - item.Qty);

                LabelInfos.Add(new LabelInfo{PackingLabelId = item.PackingLabelId, LabelNo = item.Sn,
                    SubtractionQty = QtytoSub,IsScrap = item.Qty == QtytoSub//可能出现有的标签数量大于等于需求数量，只取需求数量
                });
                if (Qty <= 0)
                {
                    break;
                }
            }
            return LabelInfos;
        }
        #endregion
        #region 添加调拨入库单（退料至线边仓）
        /// <summary>
        /// 调拨入库单--退料至线边仓
        /// </summary>
        /// <param name="barcodeList">调拨条码集合</param>
        /// <param name="parentLabel">包装号</param>
        /// <param name="linesideWarehouse">线边仓配置</param>
        /// <param name="onhandMoveType">库存移动类型</param>
        /// <param name="returnProcessId">退料工序</param>
        /// <returns></returns>
        public virtual (FinInAllocate allocate, EntityList<ItemLabel> itemlabels) CreatetFinInAllocate(List<string> barcodeList, string parentLabel, LinesideWarehouse linesideWarehouse, OnhandMoveType onhandMoveType, double? returnProcessId = null)
        {
            // Rejects a null or empty list before any query runs.
            if (barcodeList == null || !(barcodeList.Count > 0)) throw new ValidationException("传入的条码为空".L10N());
            var itemlabels = Query<ItemLabel>().Where(p => barcodeList.Contains(p.Label)).ToList();
            if (!(itemlabels.Count > 0))
            {
                var barStr = string.Join(",", barcodeList);
                throw new ValidationException("没有找到物料[{0}]".L10nFormat(barStr));
            }
            // The first matched label supplies ReturnProdNoteNo for the header.
            var itemlabel = itemlabels.FirstOrDefault();
            // Packing labels are matched by the same numbers as the item labels, and at least one
            // must exist.
            var packingLabels = Query<PackingLabelEx>().Where(p => barcodeList.Contains(p.No)).LoadWithViewProperty().ToList();
            if (!(packingLabels.Count > 0))
            {
                var barStr = string.Join(",", barcodeList);
                throw new ValidationException("没有找到标签[{0}]".L10nFormat(barStr));
            }

            var inventoryAllocateController = Service.Resolve<InventoryAllocateController>();
            #region 获取工序交易事务
            string code = "直接调拨";
            // The transaction type is looked up by the fixed code "直接调拨". If it is missing, the
            // method throws before anything is saved.
            var transaction = Service.Resolve<TransactionController>().GetTransactionByCodes(new List<string>() { code }).FirstOrDefault();
            if (transaction == null) throw new ValidationException("没有找到[{0}]单据小类，请先维护".L10nFormat(code));
            #endregion



            #region 获取退料仓库跟库位
            var warehouseCtrl = Service.Resolve<WarehouseController>();
            // The first enabled PICKTO location of the lineside warehouse becomes the header's
            // PickToId.
            var sourceStorageLocation = warehouseCtrl.GetEnableStorageLocations(linesideWarehouse.WarehouseId, PickType.PICKTO).FirstOrDefault();
            #endregion

            #region 创建调拨入库单主表
            var header = new FinInAllocate();
            // The id is generated before saving so that requirement lines can reference header.Id.
            header.GenerateId();
            header.OnhandMoveType = onhandMoveType;
            header.AllocateBillType = AllocateBillType.FinishedGoodsShelves;
            if (returnProcessId.HasValue)
            {
                header.ProcessId = returnProcessId;
            }
            header.No = inventoryAllocateController.GetFinInAllocateNo();
            header.TransDate = DateTime.Now;
            header.OrderType = OrderType.InStart;
            header.TransactionId = transaction.Id;
            header.SourceType = SourceType.Manu;
            header.AllocateState = AllocateState.Open;
            header.AuditById = AppRuntime.IdentityId;
            header.AuditDate = DateTime.Now;
            header.ReasonDesc = "";
            header.ReasonId = null;
            // Stock moves from the lineside warehouse (source) to its configured allocate
            // warehouse (target).
            header.SourceWHId = linesideWarehouse.WarehouseId;
            if (linesideWarehouse.AllocateWarehouseId == null) throw new ValidationException("【调拨仓库】不能为空，请先维护".L10nFormat(code));
            header.TargetWHId = linesideWarehouse.AllocateWarehouseId.Value;
            header.TaskLevel = TaskLevel.Unspecified;
            header.OutboundOperatorId = null;
            header.PickToId = (sourceStorageLocation.Id);
            header.ShipperCode = "*";
            header.IsDemandAllocate = false;
            header.SourceNo = packingLabels.FirstOrDefault()?.AsnNo;
            // A production note number is set only when a return process is given. Otherwise it is
            // an empty string.
            header.ProductionNoteNo = returnProcessId==null?"": itemlabel?.ReturnProdNoteNo;
            header.PackageNo = parentLabel;
            header.IsAssignByPack = true;
            // The header is saved before its lines. A later throw here relies on the caller's
            // transaction to undo it.
            RepositoryFactory.Save(header);
            #endregion
            #region 通过lotid分组创建调拨入库单
            var uniqueBacths = packingLabels.GroupBy(p => new { p.ItemId, p.Lot });
            var lotNoList = packingLabels.Where(p => p.Lot != null && p.Lot != "").Select(p => p.Lot).Distinct().ToList();
            // Lots are resolved by code. A group whose lot code is not found gets a null LotId.
            var lots = Query<Lot>().Where(p => lotNoList.Contains(p.Code)).ToList();
            var lineNum = 1;
            foreach (var bacth in uniqueBacths)
            {
                var requireQty = bacth.ToList().Sum(p => p.Qty);
                // ItemId.Value throws if a packing label has no item.
                double itemId = bacth.Key.ItemId.Value;
                string lotNo = bacth.Key.Lot;
                double? lotId = lots.Where(p => p.Code == lotNo).FirstOrDefault()?.Id;
                var packlabel = bacth.FirstOrDefault();

                var fininrequirement = new RequirementFinIn();
                fininrequirement.GenerateId();
                fininrequirement.InventoryAllocateId = header.Id;
                fininrequirement.LineNo = lineNum;
                fininrequirement.ItemId = bacth.Key.ItemId.Value;
                fininrequirement.RequireQty = requireQty;
                fininrequirement.SourceRequireQty = requireQty;
                fininrequirement.AllocateState = AllocateState.Open;
                //分配规则
                var assignRule = Service.Resolve<StrategyCommonController>().GetEnabelAssignRuleData(fininrequirement.ItemId, new double?(header.SourceWHId), new OrderType?(header.OrderType));
                if (assignRule == null)
                {
                    throw new ValidationException("未配置默认分配规则".L10N());
                }
                fininrequirement.AssignRuleId = assignRule.Id;
                //周转规则
                var turnOverRuleData = Service.Resolve<StrategyCommonController>().GetEnabelTurnOverRuleData(fininrequirement.ItemId, new double?(header.SourceWHId), new OrderType?(header.OrderType));

                if (turnOverRuleData == null)
                {
                    throw new ValidationException("未配置默认周转规则".L10N());
                }
                fininrequirement.TurnOverRuleId = turnOverRuleData.Id;
                fininrequirement.LotId = lotId;
                // Every branch of this switch yields an empty string.
                fininrequirement.AppointTaskNo = onhandMoveType switch
                {
                    //需指定任务
                    OnhandMoveType.MaterialsToLines => "",
                    OnhandMoveType.MaterialsToSalvageHall => "",
                    _ => String.Empty
                };
                // Project is set to "saleOrder/line" only when the matching label has both values.
                if (packlabel!=null)
                {
                    var item = itemlabels.Where(p => p.Label == packlabel.No).FirstOrDefault();
                    if (item != null && item.SaleOrderNo.IsNotEmpty()&&item.SaleOrderLineNo.IsNotEmpty())
                    {
                        fininrequirement.Project = "{0}/{1}".FormatArgs(item.SaleOrderNo,item.SaleOrderLineNo);
                    }
                }

                RepositoryFactory.Save(fininrequirement);
                lineNum++;
                // The line is also attached to the header so the returned header carries its
                // requirements.
                header.RequirementList.Add(fininrequirement);
            }


            #endregion

            return (header, itemlabels);
        }
        #endregion
        #endregion
        #endregion

        #region  样品退纱记录详细列表信息
        /// <summary>
        /// 得到计划生产数量
        /// </summary>
        /// <param name="WorkNo">工单号</param>
        public virtual decimal GetPlanQty(string WorkNo)
        {
            // Returns the PlanQty of the first work order with the given number, with view
            // properties loaded.
            var wo = Query<WorkOrder>().Where(p => p.No == WorkNo).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            return wo.PlanQty;
        }
        /// <summary>
        /// 得到卷重
        /// </summary>
        /// <param name="LabelNo">标签号</param>
        public virtual decimal GetLnQty(string LabelNo)
        {
            // Defaults to 0, which is returned when no in-stock serial exists for the label.
            var packingLable = new decimal();
            // Takes the quantity of the first in-stock serial of the packing label with this
            // number.
            var packingLableSn = DB.Query<PackingLabelSn>().Where(p => p.SNState == PackingLabelState.InStock && p.PackingLabel.No == LabelNo).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (packingLableSn != null)
            {
                packingLable = packingLableSn.Qty;
            }
            return packingLable;
        }
        #endregion
    }
}
