/*
 * Saves a re-packing submission. It first validates the scanned labels and expands scanned outer
 * boxes into their inner labels. Then, inside one WMS transaction, it unbinds partly scanned
 * boxes, creates or loads the bill and its box detail, and writes item rows. In the same
 * transaction it removes dropped rows, records packed quantities on shipping-in CN details, marks
 * serial rows packed or unpacked, and refreshes order and bill state. All steps share one
 * RePackingDataVM: CeateRePackingList fills its Bill, Detail, DeleteItems and each item's
 * ReItemId, and later steps read them, so the call order in Build must be kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Common;
using CYVIVO.ShipPlan;
using CYVIVO.ShipPlan.ShippingInCns;
using CYVIVO.ShipPlan.ShippingInCns.ViewModels;
using CYVIVO.WMS.Shipment.Packings.Datas;
using CYVIVO.WMS.Shipment.Interfaces;
using CYVIVO.WMS.Shipment.ShippingBoxs;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.EventMessages.Shipment;

namespace CYVIVO.WMS.Shipment.Packings
{
    /// <summary>
    /// 配装
    /// </summary>
    class RePackingBuilder
    {
        /// <summary>
        /// State shared by every step: the submitted data, plus the lists and entities the steps
        /// fill in for one another.
        /// </summary>
        private readonly RePackingDataVM vm;
        /// <summary>
        /// new
        /// </summary>
        /// <param name="input"></param>
        public RePackingBuilder(ApiDetailData input)
        {
            // Only wraps the input; no database work happens until Build.
            vm = new RePackingDataVM(input);
        }

        /// <summary>
        /// 保存配装
        /// </summary>
        /// <returns></returns>
        public SubmitReturnData Build()
        {
            // Validate and ReleaseOutBox run before the transaction opens. ReleaseOutBox must
            // precede the chain because it rewrites LabelList, which CeateRePackingList and
            // CleanPackingData read later.
            Validate();
            ReleaseOutBox();
            // Every write of the chain sits in this scope. Complete is only reached when all steps
            // return, so a ValidationException thrown midway leaves the scope uncompleted.
            using (var transaction = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                // CeateRePackingList sets Bill, Detail, DeleteItems and each new item's ReItemId,
                // which CleanPackingData, InsertOrUpdateShippingInCn (through WriteRecord) and
                // UpdateShippingOrderSnState read. UnbindLabel runs first so cleared box numbers
                // reach the written item rows.
                UnbindLabel().CeateRePackingList().CleanPackingData().InsertOrUpdateShippingInCn().UpdateShippingOrderSnState().UpdateShippingOrderState().SetPackingData();
                transaction.Complete();
            }
            // The ids come from the bill and detail that CeateRePackingList stored on the view
            // model, whether they were created or loaded.
            return new SubmitReturnData { BillId = vm.Bill.Id, DetailId = vm.Detail.Id };
        }

        /// <summary>
        /// Throws a ValidationException on the first broken rule. Only labels flagged IsNewLabel
        /// are looked up, and only those whose PackingTypeName equals the main-unit literal are
        /// checked against serial rows.
        /// </summary>
        private void Validate()
        {
            if (vm.Data.IsCreateBill)
            {
                // For a new bill an empty label list is refused, and an existing bill with the
                // same number is treated as a repeated submit.
                if (vm.Data.LabelList?.Count <= 0)
                    throw new ValidationException("没有可提交的数据");
                var isBillExist = EntityQueryerExtension.Count(DB.Query<DeliveryRePackingList>().Where(t => t.No == vm.Data.BillNo)) > 0;
                if (isBillExist)
                    throw new ValidationException("正在处理数据，请勿重复点击");
            }
            // Labels with IsNewLabel false are not checked again here.
            var nos = vm.Data.LabelList.Where(t => t.IsNewLabel).Select(t => t.LabelNo).Distinct();
            var labels = DB.Query<PackingLabel>().Where(p => nos.Contains(p.No)).ToList(null, new EagerLoadOptions().LoadWithViewProperty()) ?? throw new ValidationException("扫描标签不存在系统".L10N());    
            if (labels.Any())
            {
                var mainPacks = labels.Where(t => t.PackingTypeName == "主单位");
                if (mainPacks.Any())
                {
                    var mainNos = mainPacks.Select(t => t.No);
                    // A main-unit label passes only when a serial row with its number is neither
                    // packed nor shipped. For example, labels A, B and C with rows only for A and
                    // C give except = B, and the message lists B.
                    var sn = DB.Query<ShippingOrderSn>().Where(t => t.IsDeliveryPacking == false)
                      .Where(t => t.IsShipment == false)
                      .Where(t => mainNos.Contains(t.SN))
                      .ToList(null, new EagerLoadOptions().LoadWith(ShippingOrderSn.ShippingOrderProperty).LoadWith(ShippingOrderSn.ItemProperty));
                    var snNo = sn.Select(t => t.SN);
                    var except = mainNos.Except(snNo);
                    if (except.Any())
                        throw new ValidationException(("物料标签不符合规矩：" + $"标签{string.Join(",", except)}未出库/未找到标签对应的销售出库单/该标签已发货装箱").L10N());
                    // 发运单必须要有客户
                    var customerNull = sn.Where(t => t.ShippingOrder.CustomerId == null || t.ShippingOrder.CustomerId < 0);
                    if (customerNull.Any())
                        throw new ValidationException(("物料标签不符合规矩："
                                                      + $"来源发运单{string.Join(",", customerNull.Select(t => t.ShippingOrder.No))}没有客户信息").L10N());

                    // Serials whose source order belongs to the sales department named by this
                    // literal are refused.
                    var internationalSalesDepartment = sn.Where(t => t.ShippingOrder.SalesDepartment == "国际销售部");
                    if (internationalSalesDepartment.Any())
                        throw new ValidationException("物料标签不符合规矩：标签{0}来源国际销售部".L10nFormat(string.Join(",", internationalSalesDepartment.Select(t => t.SN))));
                }
            }
        }

        /// <summary>
        /// Only for APP submissions. Each scanned outer-box entry is replaced by the labels whose
        /// PackageNo is that box number, so after this step LabelList holds no out-box entries.
        /// </summary>
        private RePackingBuilder ReleaseOutBox()
        {
            if (vm.Data.BillSourceType == SourceType.APP)
            {
                //总的列表
                var packLabelData = vm.Data.LabelList.Where(p => p.IsOutBox == false).ToList();
                //外箱号
                var packOuterData = vm.Data.LabelList.Where(p => p.IsOutBox == true).ToList();
                var outBoxNos = packOuterData.Select(p => p.LabelNo).ToList();
                //通过外箱号查找所有的标签
                var packing = DB.Query<PackingLabel>().Where(p => outBoxNos.Contains(p.PackageNo)).ToList();
                var packDict = packing.GroupBy(p => p.PackageNo).ToDictionary(p => p.Key, s => s.ToList());
                var nos = packing.Select(t => t.No);
                // Serial rows are loaded only when not yet shipped, with order and item
                // eager-loaded for the fields copied below.
                var sn = DB.Query<ShippingOrderSn>().Where(p => nos.Contains(p.SN))
                    .Where(t => t.IsShipment == false).ToList(null, new EagerLoadOptions().LoadWith(ShippingOrderSn.ShippingOrderProperty).LoadWith(ShippingOrderSn.ItemProperty));
                //本次扫描外箱号 需要装箱的标签
                foreach (var iter in packOuterData)
                {
                    // A box number with no labels in PackingLabel adds nothing, and its out-box
                    // entry is still dropped.
                    if (packDict.TryGetValue(iter.LabelNo, out var labels))
                    {
                        foreach (var label in labels)
                        {
                            // Every label in the box needs a serial row that is not yet shipped.
                            // Serial rows are only loaded when not yet shipped, so a label without
                            // such a row stops the save with this message. A packed row is only
                            // accepted for a box that was already on the bill.
                            var obj = sn.FirstOrDefault(t => t.SN == label.No) ?? throw new ValidationException("标签查询存在标签号" + label.No + ",序列号状态表却不存在，请检查数据完整性。");
                            if (obj.IsDeliveryPacking && iter.IsNewLabel)
                            {
                                throw new ValidationException("存在序列号【" + label.No + "】已被装箱，不允许再装");
                            }
                            // Each inner label takes the box entry's IsNewLabel and is flagged
                            // IsFromOutBox, which keeps it out of UnbindLabel's partial-box check.
                            // Weight is item weight times serial quantity, with a missing item
                            // weight counted as 0: weight 0.5 and quantity 4 give 2.
                            packLabelData.Add(new ApiLabelData
                            {
                                IsNewLabel = iter.IsNewLabel,
                                IsOutBox = false,
                                IsFromOutBox = true,
                                ItemCode = obj.Item.Code,
                                ItemName = obj.Item.Name,
                                LabelNo = label.No,
                                LineNo = obj.LineNo,
                                OutBoxLabelNo = label.PackageNo,
                                Qty = label.Qty,
                                ShippingOrderId = obj.ShippingOrder.Id,
                                ShippingOrderNo = obj.ShippingOrder.No,
                                ShippingOrderSnId = obj.Id,
                                Weight = (obj.Item.Weight ?? 0) * obj.Qty,
                                CustomerId = obj.ShippingOrder.CustomerId
                            });
                        }
                    }
                }
                vm.Data.LabelList = packLabelData;
            }
            return this;
        }

        /// <summary>
        /// Checks boxes whose labels were scanned one by one, meaning the box number is set but the
        /// label was not expanded from a scanned box. If a box's scanned count differs from its
        /// label count, the labels are unbound when IsUnbind is set, otherwise the save stops.
        /// Example: box B holds 10 labels and 6 are scanned. With IsUnbind, the 6 are unbound and
        /// every new item of B gets an empty box number. Without it, the message names B.
        /// </summary>
        private RePackingBuilder UnbindLabel()
        {
            var newItem = vm.NewItemList.Where(p => p.OutBoxLabelNo != ""&&!p.IsFromOutBox).ToList();
            var outBoxLabeNosDict = newItem.GroupBy(p => p.OutBoxLabelNo).ToDictionary(p => p.Key, q => q.ToList());
            List<string> unbindLabelList = new List<string>();
            var outBoxLabelNos = vm.NewItemList.Where(p => p.OutBoxLabelNo != "").Select(p => p.OutBoxLabelNo).Distinct().ToList();
            // Labels actually in each box, keyed by box number; a box not found here is skipped by
            // the loop.
            var outBoxLabelPacking = DB.Query<PackingLabel>().Where(p => outBoxLabelNos.Contains(p.PackageNo)).ToList().GroupBy(p => p.PackageNo).ToDictionary(p => p.Key, q => q.ToList());
            foreach (var iter in outBoxLabeNosDict)
            {
                if (outBoxLabelPacking.TryGetValue(iter.Key, out var labels))
                {
                    if (vm.Data.IsUnbind && labels.Count != iter.Value.Count)
                    {
                        unbindLabelList.AddRange(iter.Value.Select(p => p.LabelNo));
                        // The box number is cleared on the view model's items, which
                        // CeateRePackingList reads next for OutBoxLabelNo.
                        vm.NewItemList.Where(p => p.OutBoxLabelNo == iter.Key).ForEach(p => p.OutBoxLabelNo = "");
                    }
                    else if (!vm.Data.IsUnbind && labels.Count != iter.Value.Count)
                        throw new ValidationException("未勾选自动解绑，请将所有上级条码为{0}的条码扫入后提交".L10nFormat(iter.Key));
                }
            }
            if (unbindLabelList.Count > 0)
            {
                // Unbinding is done once for all collected labels, with an empty second list.
                AppRuntime.Service.Resolve<ShipmentController>().UnbindLabels(unbindLabelList, new List<string>());
            }
            return this;
        }


        /// <summary>
        /// Creates or loads the bill and its detail, works out which existing rows were dropped,
        /// and inserts one DeliveryReItemList row per new item. Existing rows kept in OldItemList
        /// only get their weight updated.
        /// </summary>
        private RePackingBuilder CeateRePackingList()
        {
            DeliveryRePackingList bill;
            if (vm.Data.IsCreateBill)
            {
                bill = new DeliveryRePackingList
                {
                    No = vm.Data.BillNo,
                    State = DeliveryRePackingState.Create,
                    UploadState = UploadState.Unprocessed,
                    SourceType = vm.Data.BillSourceType,
                    CustomerId = vm.Data.LabelList.First().CustomerId ?? 0
                };
                bill.GenerateId();
                RepositoryFactory.Save(bill);
            }
            else
            {
                bill = bill = RF.GetById<DeliveryRePackingList>(vm.Data.BillId);
            }

            DeliveryRePackingDetail detail;
            if (vm.Data.IsCreateDetail)
            {
                // A new detail is one carton (Qty 1) on the bill just saved or loaded.
                detail = new DeliveryRePackingDetail
                {
                    LineNo = vm.Data.LineNo,
                    CartonPackSpecificationId = vm.Data.CartonId,
                    Qty = decimal.One,
                    DeliveryRePackingListId = bill.Id,
                    BubbleWeight = vm.Data.BubbleWeight,
                    BoxWeight = vm.Data.BoxWeight,
                    RequireDate = vm.Data.RequireDate
                };
                detail.GenerateId();
                RepositoryFactory.Save(detail);
            }
            else
            {
                detail = RF.GetById<DeliveryRePackingDetail>(vm.Data.DetailId, new EagerLoadOptions().LoadWithViewProperty());
                detail.CartonPackSpecificationId = vm.Data.CartonId;
            }
            //确定要删除的行
            vm.DeleteItems = detail.DetailList
                .Where(p => !vm.OldItemList.Select(t => t.LabelNo).Contains(p.LabelNo)).ToList();
            // Rows on the detail whose label number is not in OldItemList are the ones removed
            // this time. They are stored in DeleteItems just above and flagged Deleted below, and
            // CleanPackingData deletes them in the database. For example, rows A, B and C with old
            // items A and C leave B to delete.
            var oldItemList = vm.OldItemList.Select(p => p.LabelNo).ToList();
            detail.DetailList
                .Where(p => !oldItemList.Contains(p.LabelNo)).ForEach(p => { p.PersistenceStatus = PersistenceStatus.Deleted; });
            var soIds = vm.NewItemList.Select(t => t.ShippingOrderId).ToArray();
            // Require dates from the shipping-in CN details of these orders, matched per order
            // detail in the loop below.
            var soDtls = soIds.SplitContains(ids => DB.Query<ShippingInCnDetail>()
                .Where(t => ids.Contains(t.ShippingOrderId))
                .Select(t => new
                {
                    Shipping_Order_Id = t.ShippingOrderId,
                    Shipping_Order_Detail_Id = t.ShippingOrderDetailId,
                    Require_Date = t.RequireDate
                })
                .ToList());
            var snIds = vm.NewItemList.Select(t => t.ShippingOrderSnId);
            // For each serial row, the order detail id and product type come from a left join, so
            // a serial with no matching order detail still yields an entry.
            var soDatas = snIds.SplitContains(tempIds =>
                DB.Query<ShippingOrderSn>()
                    .Where(t => tempIds.Contains(t.Id))
                    .LeftJoin<ShippingOrderDetail>((a, b) => a.ShippingOrderDetailId == b.Id)
                    .Select((a, b) => new
                    {
                        Id = a.Id,
                        ProductType = b.ProductType,
                        ShippingOrderDetailId = b.Id
                    }).ToList<ShippingOrderSnDataVM>((PagingInfo)null).AsEntityList());
            var ids = vm.NewItemList.Select(t => t.ShippingOrderId).Distinct();
            var soList =
                new EntityList<ShippingOrder>();
            // Skipped when there are no new items, leaving an empty list.
            if (ids.Any())
            {
                soList = DB.Query<ShippingOrder>()
                    .Where(t => ids.Contains(t.Id))
                    .Select(t => new
                    {
                        Id = t.Id,
                        Delivery_Date = t.DeliveryDate
                    })
                    .ToList();
            }
            var deDtlList = new EntityList<DeliveryReItemList>();
            foreach (var item in vm.NewItemList)
            {
                // This local shadows the vm field, which is why the end of the method writes
                // through this.vm.
                var vm = soDatas.FirstOrDefault(t => t.Id == item.ShippingOrderSnId);
                // The require date prefers the CN detail of the same order and order detail, then
                // falls back to the order's delivery date.
                var detailData = new DeliveryReItemList
                {
                    ShippingOrderSnId = item.ShippingOrderSnId,
                    ShippingOrderNo = item.ShippingOrderNo,
                    LineNo = item.LineNo,
                    ItemCode = item.ItemCode,
                    ItemName = item.ItemName,
                    RequireDate = soDtls.FirstOrDefault(t => t.ShippingOrderId == item.ShippingOrderId && t.ShippingOrderDetailId == vm?.ShippingOrderDetailId)?.RequireDate ?? soList.FirstOrDefault(t => t.Id == item.ShippingOrderId)?.DeliveryDate,
                    Qty = item.Qty,
                    ProductType = vm?.ProductType,
                    Weight = item.Weight,
                    OutBoxLabelNo = item.OutBoxLabelNo,
                    LabelNo = item.LabelNo,
                    ShippingOrderId = item.ShippingOrderId,
                    DeliveryRePackingDetailId = detail.Id
                };
                detailData.GenerateId();
                // ReItemId links the item to its new row. WriteRecord reads it with .Value, so it
                // must be set before InsertOrUpdateShippingInCn runs.
                item.ReItemId = detailData.Id;
                deDtlList.Add(detailData);
            }
            if (deDtlList.Any())
            {
                RepositoryFactory.BatchInsert(deDtlList);
            }
            // Kept rows are not reinserted; only their weight is refreshed by ReItemId.
            foreach (var item in vm.OldItemList)
            {
                DB.Update<DeliveryReItemList>()
                    .Set(t => t.Weight, item.Weight)
                    .Where(t => t.Id == item.ReItemId)
                    .Execute();
            }
            this.vm.Detail = detail;
            this.vm.Bill = bill;
            return this;
        }

        /// <summary>
        /// Runs only when rows were dropped. Their packed quantity is taken back from each CN
        /// detail, in the database and on the loaded entity, before the rows and their records are
        /// deleted. For example, records of 3 and 2 against one CN detail lower its RePakingQty by
        /// 5.
        /// </summary>
        private RePackingBuilder CleanPackingData()
        {
            if (vm.DeleteItems.Any())
            {
                var deleteIds = vm.DeleteItems.Select(t => t.Id);
                var recordDtls = DB.Query<ShippingInCnRecord>().Where(t => deleteIds.Contains(t.ReItemListId)).ToList(null, new EagerLoadOptions().LoadWith(ShippingInCnRecord.ShippingInCnDetailProperty));
                var updateDtls = new List<ShippingInCnDetail>();
                recordDtls.GroupBy(t => new { t.ShippingInCnDetailId, t.ShippingInCnDetail }).ForEach(t =>
                {
                    var deleteQty = t.ToList().Sum(x => x.ShippingQty);
                    DB.Update<ShippingInCnDetail>().Where(x => x.Id == t.Key.ShippingInCnDetailId)
                        .Set(x => x.RePakingQty, x => x.RePakingQty - (decimal?)deleteQty).Execute();
                    // The in-memory decrement keeps the loaded detail matching the database for
                    // SetState below.
                    t.Key.ShippingInCnDetail.RePakingQty -= deleteQty;
                    updateDtls.Add(t.Key.ShippingInCnDetail);
                });
                DB.Delete<DeliveryReItemList>().Where(t => deleteIds.Contains(t.Id)).Execute();
                DB.Delete<ShippingInCnRecord>().Where(t => deleteIds.Contains(t.ReItemListId)).Execute();
                // When the submission has no labels left, the detail is deleted, and the bill too
                // once it has no details.
                if (!vm.Data.LabelList.Any())
                {
                    DB.Delete<DeliveryRePackingDetail>().Where(t => t.Id == vm.Detail.Id).Execute();
                    var dtlCount = DB.Query<DeliveryRePackingDetail>().Where(t =>
                        t.DeliveryRePackingListId == vm.Detail.DeliveryRePackingListId).Count();
                    if (dtlCount == 0)
                    {
                        DB.Delete<DeliveryRePackingList>()
                            .Where(t => t.Id == vm.Detail.DeliveryRePackingListId)
                            .Execute();
                    }
                }
                var resolver = AppRuntime.Service.Resolve<RePackingListController>();
                // States are reset after the deletes so they reflect the reduced quantity.
                updateDtls.ForEach(item =>
                {
                    resolver.SetState(item);
                });
            }
            return this;
        }

        /// <summary>
        /// For each new item with a matching order line (order id and line number), a record is
        /// written against that line's CN detail. When no CN detail exists, one is created through
        /// ShippingInCnController from the line's ShippingNoticePlan. Nothing is written when the
        /// detail's carton spec is not found, and items with no matching order line are skipped.
        /// </summary>
        private RePackingBuilder InsertOrUpdateShippingInCn()
        {
            var items = this.vm.NewItemList;
            if (items.Any())
            {
                var soIds = items.Select(t => t.ShippingOrderId);
                var soDtls = soIds.SplitContains(temp => DB.Query<ShippingOrderDetail>().Where(t => temp.Contains(t.ShippingOrderId)).ToList());
                var cnDtls = DB.Query<ShippingInCnDetail>().Where(t => soIds.Contains(t.ShippingOrderId)).ToList(null, new EagerLoadOptions().LoadWith(ShippingInCnDetail.ShippingInCnProperty));
                var box = DB.Query<CartonPackSpecification>().Where(t => t.Id == vm.Detail.CartonPackSpecificationId).FirstOrDefault(new EagerLoadOptions().LoadWith(CartonPackSpecification.ItemProperty));
                var records = new EntityList<ShippingInCnRecord>();
                var updateDtls = new List<ShippingInCnDetail>();
                var times = new Dictionary<double, DateTime>();
                foreach (var item in items)
                {
                    var soDtl = soDtls.FirstOrDefault(t => t.ShippingOrderId == item.ShippingOrderId && t.LineNo == item.LineNo);
                    if (soDtl == null) continue;
                    var cnDtl = cnDtls.FirstOrDefault(t => t.ShippingOrderDetailId == soDtl.Id);
                    if (box != null)
                    {
                        if (cnDtl == null)
                        {
                            var op = DB.Query<ShippingNoticePlan>().Where(t => t.Id == soDtl.ShippingNoticePlanId)
                                .FirstOrDefault();
                            if (op != null)
                            {
                                cnDtl = AppRuntime.Service
                                    .Resolve<ShippingInCnController>()
                                    .CreateShippingInCn(new SoDetailData
                                    {
                                        ShippingOrderId = soDtl.ShippingOrderId,
                                        ShippingOrderNo =
                                            RF.GetById<ShippingOrder>(soDtl.ShippingOrderId)?.No,
                                        Id = soDtl.Id,
                                        ExceptQty = soDtl.ExpectQty,
                                        ItemId = soDtl.ItemId
                                    }, op).ShippingInCnDetailList[0];
                                // Adding the created detail lets later items of the same order
                                // line reuse it instead of creating another.
                                cnDtls.Add(cnDtl);
                            }
                        }
                        records.Add(WriteRecord(item, soDtl.ItemId, cnDtl, box, vm.Bill));
                        if (!updateDtls.Contains(cnDtl))
                        {
                            updateDtls.Add(cnDtl);
                        }
                        // A lifted comparison is false when either date is null, so Value is only
                        // read when the detail has a require date. Only the first entry per CN
                        // detail is kept.
                        if (this.vm.Detail.RequireDate > cnDtl.RequireDate)
                        {
                            if (!times.ContainsKey(cnDtl.Id))
                            {
                                times.Add(cnDtl.Id, this.vm.Detail.RequireDate.Value);
                            }
                        }
                    }
                }
                if (records.Any())
                    RepositoryFactory.BatchInsert(records);
                if (updateDtls.Any())
                {
                    var resolver = AppRuntime.Service.Resolve<RePackingListController>();
                    foreach (var item in updateDtls)
                    {
                        // The new quantity is this call's records for the detail plus what it
                        // already held, with null counted as 0: 10 held and records of 2 and 3
                        // give 15.
                        item.RePakingQty = records.Where(t => t.ShippingInCnDetailId == item.Id).Sum(t => t.ShippingQty) + (item.RePakingQty ?? 0);
                        resolver.SetState(item);
                    }
                }
                //修改装箱日期
                if (times.Any())
                {
                    foreach (var item in times)
                    {
                        // One call per CN detail, with Ids holding that single id as a string.
                        AppRuntime.Service.Resolve<ShippingInCnController>().UpdateRequireDate(new UpdateRequireDateViewModel()
                        {
                            Time = item.Value,
                            Ids = item.Key.ToString()
                        });
                    }
                }
            }
            return this;
        }

        /// <summary>
        /// Builds an unsaved record tying one item to a CN detail, the carton and the bill; the
        /// carton id comes from the detail and its name and code from the carton's item. The caller
        /// batch-inserts the record.
        /// </summary>
        private ShippingInCnRecord WriteRecord(ApiLabelData item, double itemId, ShippingInCnDetail cnDtl, CartonPackSpecification box, DeliveryRePackingList rePackingList)
        {
            var record = new ShippingInCnRecord
            {
                ShippingInCnDetailId = cnDtl.Id,
                ShippingInCnId = cnDtl.ShippingInCnId,
                BoxId = vm.Detail.CartonPackSpecificationId,
                BoxName = box.Item.Name,
                BoxCode = box.Item.Code,
                ItemId = itemId,
                RePackingNo = rePackingList.No,
                RePackingId = rePackingList.Id,
                ShippingOrderId = item.ShippingOrderId,
                ShippingOrderNo = item.ShippingOrderNo,
                ReItemListId = item.ReItemId.Value,
                ShippingQty = item.Qty
            };
            record.GenerateId();
            return record;
        }


        /// <summary>
        /// Deleted serials are cleared first and new ones bound second, so a serial in both lists
        /// ends up bound to this bill's number.
        /// </summary>
        private RePackingBuilder UpdateShippingOrderSnState()
        {
            //更新删除的状态为未装箱
            var deleteDetails = vm.DeleteItems;
            //确定要删除的行
            var deleteSnIds = deleteDetails.Select(p => p.ShippingOrderSnId).ToList();
            if (deleteSnIds.Any())
            {
                DB.Update<ShippingOrderSn>().Set(p => p.RePackingNo, "").Set(p => p.IsDeliveryPacking, false).Where(p => deleteSnIds.Contains(p.Id)).Execute();
            }
            //更新现在的状态为已装箱
            var bindSnIds = vm.NewItemList.Select(p => p.ShippingOrderSnId).Distinct().ToList();
            if (bindSnIds.Any())
            {
                DB.Update<ShippingOrderSn>().Set(p => p.RePackingNo, vm.Bill.No).Set(p => p.IsDeliveryPacking, true).Where(p => bindSnIds.Contains(p.Id)).Execute();
            }
            return this;
        }

        public virtual RePackingBuilder UpdateShippingOrderState()
        {
            var reItemList = vm.NewItemList;//本次扫描
            var deItemlist = vm.DeleteItems;//本次删除
            // Orders touched by either added or removed items are refreshed, each once.
            var soIds = reItemList.Select(p => p.ShippingOrderId).Concat(deItemlist.Select(x => x.ShippingOrderId)).Distinct().ToList();
            var orderCreationRecorder = AppRuntime.Service.Resolve<RePackingListController>();
            orderCreationRecorder.UpdateShippingOrderState(soIds);
            return this;
        }

        public void SetPackingData()
        {
            var controller = AppRuntime.Service.Resolve<RePackingListController>();
            // Last step of the chain; it needs the Bill set by CeateRePackingList.
            controller.SetRePackingListData(vm.Bill.Id);
        }
    }
}
