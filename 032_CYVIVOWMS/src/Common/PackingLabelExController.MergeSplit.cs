/*
 * Merges several packing labels into one new label, and splits one label's quantity onto labels
 * that were generated empty beforehand. A merge checks that the sources agree on package
 * assignment, work order, production status and factory. It then copies the first source's fields
 * into the new label, inserts it and scraps the sources, and moves any package assignment to the
 * new label. A split runs in one WMS transaction. It locks the source row and checks the source,
 * its serial state and the target labels against pile bindings, then creates the split data and
 * hands quantity updates to SplitUpdateSetQty.
 */
using System;
using CYVIVO.WMS.Labels;
using CYVIVO.Domain;
using CYVIVO.Services;
using System.Linq;
using System.Collections.Generic;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Common.Datas;
using CYVIVO.Warehouses;
using CYVIVO.Inventory.Piles;
using CYVIVO.EventMessages;
using CYVIVO.Domain.Validation;
using CYVIVO.CSM;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.EventMessages.Shipment;
using CYVIVO.Common.Configs;
using CYVIVO.Core.Labels;
using CYVIVO.Data;

namespace CYVIVO.WMS.Common
{
    public partial class PackingLabelExController : DomainController, IPackingLabel
    {
        /// <summary>
        /// 标签合并(创建合并的标签数据)
        /// </summary>
        public virtual void CreateLabelMergeData(PackingLabelEx packingLabelEx, EntityList<PackingLabelEx> packingLabelList
            , bool isSequence, LabelSnLocationData mergeLabelSn = null)
        {
            var packingLabelAssignController = Resolve<PackingLabelAssignController>();
            // Looks up package assignments for every source label by its label number; a source
            // with no assignment is not part of the consistency check below.
            var packingLabelAssignlist = packingLabelAssignController.GetPackingLabelAssigns(packingLabelList.Select(p => p.No).ToList());
            if (packingLabelAssignlist.Any())
            {
                // Grouping on order number and package state: three assignments all on order A in
                // state X form one group and pass, but any differing order or state yields two or
                // more groups and the merge is rejected.
                var packingLabelAssignCount = packingLabelAssignlist.GroupBy(p => new { p.OrderNo, p.PackageState }).Count();
                if (packingLabelAssignCount > 1)
                    throw new ValidationException("合并标签包装分配的状态、发运单号需要一致");
            }

            // The first source label is the template for the merged label. On an empty list the
            // Any checks below pass trivially and the dereference of packingLabelData further down
            // throws.
            var packingLabelData = packingLabelList.FirstOrDefault();
            if (packingLabelList.Any(f => f.WorkOrderId != packingLabelData.WorkOrderId))
                throw new ValidationException("合并的标签工单号必须一致");
            if (packingLabelList.Any(f => f.LabelStatus != packingLabelData.LabelStatus))
                throw new ValidationException("合并的标签生产状态必须一致");
            if (packingLabelList.Any(f => f.EnterpriseId != packingLabelData.EnterpriseId))
                throw new ValidationException("合并的标签工厂必须一致");

            // The Id must exist before RootId is set, because a first source that is its own root
            // makes the new label its own root; otherwise the new label inherits the first
            // source's root.
            packingLabelEx.GenerateId();
            packingLabelEx.RootId = packingLabelData.RootId == packingLabelData.Id ? packingLabelEx.Id : packingLabelData.RootId;
            packingLabelEx.PackageNo = packingLabelData.PackageNo;
            packingLabelEx.AsnCreateTime = packingLabelData.AsnCreateTime;
            packingLabelEx.AsnNo = packingLabelData.AsnNo;
            packingLabelEx.CollectTime = packingLabelData.CollectTime;
            packingLabelEx.CustomerId = packingLabelData.CustomerId;
            // The generate date is the merge time rather than a copied value, and the source type
            // marks the label as created by a PDA merge.
            packingLabelEx.GenerateDate = DateTime.Now;
            packingLabelEx.InvalidDate = packingLabelData.InvalidDate;
            packingLabelEx.IsScrapped = false;
            packingLabelEx.IsSequence = isSequence;
            packingLabelEx.ItemId = packingLabelData.ItemId;
            packingLabelEx.ItemExtProp = packingLabelData.ItemExtProp;
            packingLabelEx.ItemExtPropName = packingLabelData.ItemExtPropName;
            packingLabelEx.ItemPackageRuleId = packingLabelData.ItemPackageRuleId;
            packingLabelEx.Lot = packingLabelData.Lot;
            packingLabelEx.OrderNo = packingLabelData.OrderNo;
            packingLabelEx.PackingTypeId = packingLabelData.PackingTypeId;
            packingLabelEx.ProductBatch = packingLabelData.ProductBatch;
            packingLabelEx.ProductionDate = packingLabelData.ProductionDate;
            packingLabelEx.SourceData = packingLabelData.SourceData;
            packingLabelEx.SourceId = packingLabelData.SourceId;
            packingLabelEx.SourceType = "PDA标签合并";
            packingLabelEx.EnterpriseId = packingLabelData.EnterpriseId;
            packingLabelEx.WorkOrderId = packingLabelData.WorkOrderId;
            packingLabelEx.LabelStatus = packingLabelData.LabelStatus;
            packingLabelEx.SupplierId = packingLabelData.SupplierId;
            // The merged quantity is the sum of all sources, e.g. sources of 10, 15 and 5 give 30.
            packingLabelEx.Qty = packingLabelList.Sum(p => p.Qty);
            // Source numbers joined with commas, e.g. "A1,A2", are passed with the insert as the
            // merge reference.
            var packingLabelNoCombo = String.Join(",", packingLabelList.Select(f => f.No).ToList());
            Resolve<PackingLabelExService>().InsertPackingLabels(
                            new EntityList<PackingLabelEx> { packingLabelEx }, OperateType.MergedCreated, packingLabelNoCombo);
            // Sources are scrapped only after the new label is inserted. Clearing PackageNo and
            // setting RootId to 0 detaches them from any package hierarchy.
            Resolve<PackingLabelExService>().UpdatePackingLabels(packingLabelList.Select(f => f.Id).ToList(), e =>
            {
                e.Set(p => p.IsScrapped, true);    // 将原条码置为已合并
                e.Set(p => p.PackageNo, "");
                e.Set(p => p.RootId, 0);
            }, OperateType.MergedScrapped);

            #region 序列处理
            // For serialized merges mergeLabelSn must be supplied and the new label must have an
            // ItemId, or these dereferences throw. The serial number equals the new label number,
            // and location and state come from mergeLabelSn.
            if (isSequence)
            {
                PackingLabelSn PackingLabelSnModel = new PackingLabelSn();
                PackingLabelSnModel.Sn = packingLabelEx.No;
                PackingLabelSnModel.PackingLabelId = packingLabelEx.Id;
                PackingLabelSnModel.ItemId = packingLabelEx.ItemId.Value;
                PackingLabelSnModel.SNState = mergeLabelSn.SNState;
                PackingLabelSnModel.WarehouseId = mergeLabelSn.WarehouseId;
                PackingLabelSnModel.StorageLocationId = mergeLabelSn.StorageLocationId;
                PackingLabelSnModel.OnhandState = mergeLabelSn.OnhandState;
                PackingLabelSnModel.StorerCode = mergeLabelSn.StorerCode;
                PackingLabelSnModel.ProjectNo = mergeLabelSn.ProjectNo;
                PackingLabelSnModel.TaskNo = mergeLabelSn.TaskNo;
                PackingLabelSnModel.Lpn = mergeLabelSn.Lpn;
                PackingLabelSnModel.ItemExtProp = packingLabelEx.ItemExtProp;
                PackingLabelSnModel.ItemExtPropName = packingLabelEx.ItemExtPropName;
                Resolve<PackingLabelSnService>().InsertPackingLabelSns(new EntityList<PackingLabelSn>() { PackingLabelSnModel });
            }
            #endregion

            #region 合并历史记录以及包装分配保留
            // All assignments share order and state after the check above, so the first one
            // supplies the values for the new label's assignment. The new assignment is created
            // before the old ones are deleted.
            if (packingLabelAssignlist.Any())
            {
                var packingLabelAssignData = packingLabelAssignlist.FirstOrDefault();

                var packAssignData = new PackAssignData();
                packAssignData.PackageNo = packingLabelEx.No;
                packAssignData.OrderNo = packingLabelAssignData.OrderNo;
                packAssignData.EntityType = packingLabelAssignData.EntityType;
                packAssignData.State = packingLabelAssignData.PackageState;
                packAssignData.LastState = packingLabelAssignData.LastState;

                packingLabelAssignController.CreatePackingAssign(new List<PackAssignData> { packAssignData }, TransType.MergeCreated);
                packingLabelAssignController.DeletePackingAssign(packingLabelAssignlist.ToList(), TransType.MergeDeleted);
            }
            #endregion
        }

        /// <summary>
        /// 标签拆分页面拆分行动作
        /// </summary>
        public virtual void PackingLabelLabelSplitData(string labelNo, Dictionary<string, decimal> dicSplitData)
        {
            // Every write in the split shares this WMS transaction; an exception before
            // scope.Complete leaves nothing committed.
            using (var scope = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                //锁住被拆分条码，防止并发拆分问题
                DB.Update<PackingLabelEx>().Set(p => p.UpdateDate, DateTime.Now).Where(p => p.No == labelNo).Execute();
                // Each dictionary key is a target label number and each value is the quantity
                // moved onto it; an empty key means the target label was never generated.
                foreach (var item in dicSplitData)
                {
                    if (item.Key.IsNullOrEmpty()) throw new ValidationException("标签条码未生成，请重新拆分".L10nFormat(labelNo));
                }
                // Only a non-scrapped source is accepted, loaded with its view properties.
                var fromLabel = Query<PackingLabelEx>().Where(p => p.No == labelNo && !p.IsScrapped).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                if (fromLabel == null) throw new ValidationException("标签条码:{0}不存在或已作废".L10nFormat(labelNo));
                if (fromLabel.Lot.IsNullOrEmpty()) throw new ValidationException("标签条码:{0}物料批次号不能为空".L10nFormat(labelNo));

                // A label that still has child package labels cannot be split.
                var hasSonLabel = Resolve<PackingLabelExService>().CheckHasSonCount(labelNo);
                if (hasSonLabel > 0) throw new ValidationException("标签条码:{0}存在下级包装数据".L10nFormat(labelNo));

                // The split total may equal but not exceed the source quantity, e.g. a source of
                // 10 accepts 4+6 but rejects 4+7.
                if ((fromLabel.Qty) < (dicSplitData.Sum(p => p.Value))) throw new ValidationException("拆分记录汇总数量:{0}大于被拆分条码数量:{1}".L10nFormat(dicSplitData.Sum(p => p.Value), fromLabel.Qty));
                ItemLabel itemLabel = null;
                // Serial checks apply only to serialized labels; a serialized label with no serial
                // record skips them.
                if (fromLabel.IsSequence)
                {
                    var labelSn = Resolve<PackingLabelSnService>().GetLabelSnBaseDataByLabelId(fromLabel.Id);
                    if (labelSn != null && labelSn.SNState != SNState.OutStorage && labelSn.SNState != SNState.InStorage && labelSn.SNState != SNState.Assign)
                        throw new ValidationException("标签条码:{0}的序列状态必须是入库或者出库或者分配!".L10nFormat(labelNo));

                    // In Assign state the source must keep some quantity: with a serial quantity
                    // of 10, a split total of 10 is rejected and 9 is allowed. If the config
                    // enables it, a label already packed in a box for a shipping order is also
                    // refused.
                    if (labelSn != null && labelSn.SNState == SNState.Assign)
                    {
                        if (dicSplitData.Values.Sum() >= labelSn.Qty)
                            throw new ValidationException("标签条码:{0}的序列状态是分配,原标签数量不允许减少至0!".L10nFormat(labelNo));
                        var value = ConfigService.GetConfig<AssignLabelSplitValidateConfigValue>(new AssignLabelSplitValidateConfig());
                        if (value != null && value.IsCheck && Resolve<IShippingOrder>().ValidateShippingOrderSnHasBox(labelSn.Sn))
                            throw new ValidationException("已装箱的标签[{0}]不允许拆分!".L10nFormat(labelNo));
                    }
                    // When the serial sits in a line-side warehouse, the matching item label is
                    // loaded and its remaining quantity must equal the source quantity. Only then
                    // is itemLabel non-null and split further below.
                    var warehouseList = Resolve<WarehouseController>().GetWarehouseByCategoryName(null, null, "线边仓");
                    var whIds = warehouseList.Select(p => p.Id).ToList();
                    if (labelSn != null && labelSn.WarehouseId.HasValue && whIds.Contains(labelSn.WarehouseId.Value))
                    {
                        itemLabel = Query<ItemLabel>().Where(p => p.Label == labelNo).FirstOrDefault();
                        if (itemLabel != null && itemLabel.RemainQty != fromLabel.Qty)
                            throw new ValidationException("标签[{0}]数量不等于物料标签剩余数量，请联系信息部处理!".L10nFormat(labelNo));
                    }
                }
                var labelNoList = dicSplitData.Select(p => p.Key).ToList();
                // Target labels found in storage must not be scrapped, not mixed-packing, and
                // carry no item yet. Targets not found pass these checks.
                var toLabelList = Resolve<PackingLabelExService>().GetPackingLabels(labelNoList);
                if (toLabelList.Count > 0)
                {
                    if (toLabelList.Any(p => p.IsScrapped))
                    {
                        var toLabelNo = toLabelList.Where(p => p.IsScrapped).Select(p => p.No).Distinct().ToList();
                        throw new ValidationException("拆分条码[{0}]已报废".FormatArgs(string.Join(",", toLabelNo)));
                    }
                    if (toLabelList.Any(p => p.IsMixPacking))
                    {
                        var toLabelNo = toLabelList.Where(p => p.IsMixPacking).Select(p => p.No).Distinct().ToList();
                        throw new ValidationException("拆分条码[{0}]为混包条码".FormatArgs(string.Join(",", toLabelNo)));
                    }
                    if (toLabelList.Any(p => p.ItemId.HasValue))
                    {
                        var toLabelNo = toLabelList.Where(p => p.ItemPackageRuleId > 0).Select(p => p.No).Distinct().ToList();
                        throw new ValidationException("拆分条码[{0}]不是空标签".FormatArgs(string.Join(",", toLabelNo)));
                    }
                }

                // A source inside a package is checked through its topmost label in the pile
                // details. A loose source is rejected if it is itself bound to an LPN in the pile
                // table.
                if (fromLabel.PackageNo.IsNotEmpty())
                {
                    var labelBaseData = Resolve<PackingLabelExService>().GetHighestLabelBaseData(fromLabel.No);
                    Resolve<PileController>().ValidatePileDtlSns(new List<string> { labelBaseData.No });
                }
                else
                {
                    var pileDtlCount = Resolve<PileController>().GetPileDtlCountBySn(fromLabel.No);
                    if (pileDtlCount > 0)
                        throw new ValidationException("条码在垛表中已绑定LPN".L10nFormat(fromLabel.No));
                }

                // The pre-split quantity is captured before CreatLabelSplitData runs, so
                // SplitUpdateSetQty receives the original amount even if that call changes
                // fromLabel.
                Decimal fromQty = fromLabel.Qty;
                CreatLabelSplitData(fromLabel, dicSplitData, toLabelList);
                SplitUpdateSetQty(fromLabel, fromQty, dicSplitData);      //更新相应表qty
                // The item label is split only for a serialized source found in a line-side
                // warehouse.
                if (itemLabel != null)
                    CreateItemLabelSplitData(itemLabel, dicSplitData);
                scope.Complete();
            }
        }

        /// <summary>
        /// Virtual; its body here is empty. It receives the source label, its pre-split quantity
        /// and the split map, and is called after the split data is created within the same
        /// transaction.
        /// </summary>
        public virtual void SplitUpdateSetQty(PackingLabelEx fromLabel, Decimal fromQty, Dictionary<string, Decimal> dicSplitData)
        {
        }
    }
}
