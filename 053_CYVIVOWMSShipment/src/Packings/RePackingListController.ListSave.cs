/*
 * Saves delivery repacking bills. SaveDeliveryRePackingList reloads the bills and drops cancelled
 * ones while keeping those queued for deletion. It then checks the required header fields and that
 * each new carton line has items, and hands the bills to SaveList. SaveList first removes deleted
 * carton lines and deleted bills with their items. Then, for each remaining carton line whose
 * items changed, it gathers label rule data and carton data and submits one detail payload through
 * SubmitRePackingDetail. DeleteDtls removes bills left without live lines, and WriteRecord saves
 * one shipping record for an item row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Transactions;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.Items;
using CYVIVO.PO;
using CYVIVO.Resources;
using CYVIVO.ShipPlan.ShippingInCns;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Shipment.Packings.Datas;
using CYVIVO.WMS.Shipment.ShippingBoxs;
using CYVIVO.Services;
using CYVIVO.Core.Labels;
using CartonPackSpecification = CYVIVO.WMS.Shipment.ShippingBoxs.CartonPackSpecification;
using DataState = CYVIVO.Domain.State;

namespace CYVIVO.WMS.Shipment.Packings
{
    public partial class RePackingListController : DomainController, IRePackingListService
    {
       

        public virtual void SaveDeliveryRePackingList(EntityList<DeliveryRePackingList> list)
        {
            // The checks below run on the list GetAllBillInfo returns, not on the argument as
            // passed in.
            list = GetAllBillInfo(list);

            // The filtered result is a new EntityList without the old DeletedList, so that list is
            // captured first and re-added; otherwise bills marked for deletion would never reach
            // SaveList.
            var tlist = list.DeletedList;
            list = list.Where(t => t.State != DeliveryRePackingState.Cancel).AsEntityList();
            list.DeletedList.AddRange(tlist);

            // A PackingNum of 0 counts as missing, the same as null.
            if (list.Any(p => p.Customer == null || p.PackingNum == null || p.PackingNum == 0))
                throw new ValidationException("发货装箱清单中客户、纸箱、装箱序列号信息不完整，请先补录！".L10N());

            // Only new carton lines are checked for an empty item list; existing lines without
            // items pass.
            var pkg = list.SelectMany(p => p.DetailList).Where(t => t.IsNew && t.DetailList.Count <= 0).ToList();

            var badPkgBills = pkg.GroupBy(p => p.DeliveryRePackingListId).ToDictionary(p => p.Key,
                s => s.ToList());

            var badMsg = string.Empty;
            foreach (var b in badPkgBills)
            {
                badMsg += "发货装箱单[{0}]的行号[{1}]纸箱无物料信息，请录入完整！\r\n".L10nFormat(b.Value.First().DeliveryRePackingList.No, string.Join(",", b.Value.Select(p => p.LineNo).ToList()));
            }

            if (!string.IsNullOrEmpty(badMsg))
                throw new ValidationException(badMsg);

            SaveList(list);
        }

        /// <summary>
        /// Looks up the enabled item by ItemCode, throwing if there is none, and takes the carton's
        /// item from the preloaded cartons, where First throws if the carton id is absent. The
        /// record links the item row to the shipping detail, its parent, the bill and the shipping
        /// order, with ShippingQty taken from the item row.
        /// </summary>
        private static void WriteRecord(DeliveryReItemList entity, CYVIVO.ShipPlan.ShippingInCns.ShippingInCnDetail cnDtl, EntityList<CartonPackSpecification> cartons)
        {
            var boxId = entity.DeliveryRePackingDetail.CartonPackSpecificationId;
            var bill = entity.DeliveryRePackingDetail.DeliveryRePackingList;
            var item = DB.Query<Item>().Where(t => t.Code == entity.ItemCode).Where(t => t.State == DataState.Enabled)
                             .Select(t => new { t.Id })
                             .FirstOrDefault() ?? throw new ValidationException("物料不存在或已被禁用");
            var cItem = cartons.First(t => t.Id == boxId).Item;
            var mm = new ShippingInCnRecord
            {
                ShippingInCnDetailId = cnDtl.Id,
                ShippingInCnId = cnDtl.ShippingInCnId,
                BoxId = entity.DeliveryRePackingDetail.CartonPackSpecificationId,
                BoxName = cItem.Name,
                BoxCode = cItem.Code,
                ItemId = item.Id,
                RePackingNo = bill.No,
                RePackingId = bill.Id,
                ShippingOrderId = entity.ShippingOrderId,
                ShippingOrderNo = entity.ShippingOrderNo,
                ReItemListId = entity.Id,
                ShippingQty = entity.Qty
            };

            mm.GenerateId();
            RepositoryFactory.Save(mm);
        }

        private void SaveList(EntityList<DeliveryRePackingList> entities)
        {
           
            // Deleted carton lines come from each bill's DetailList.DeletedList; their items go
            // first, then the line rows, then any bill left with no live lines.
            var deleteDtls = new List<DeliveryRePackingDetail>();
            entities.SelectMany(t => t.DetailList.DeletedList).ForEach(t => deleteDtls.Add(t as DeliveryRePackingDetail));
            if (deleteDtls.Any())
            {
                var deleteItems = deleteDtls.SelectMany(t => t.DetailList);
                DeleteItems(deleteItems);
                var dtlIds = deleteDtls.Select(t => t.Id);
                DB.Delete<DeliveryRePackingDetail>().Where(t => dtlIds.Contains(t.Id)).Execute();
                DeleteDtls(deleteDtls);
            }
            var deleteLists = new List<DeliveryRePackingList>();
            entities.DeletedList.ForEach(t => { deleteLists.Add(t as DeliveryRePackingList); });
            if (deleteLists.Any())
            {
                // For whole deleted bills only lines already stored (not IsNew) and their stored
                // items are deleted by id.
                var deleteItems =
                    deleteLists.SelectMany(t => t.DetailList).SelectMany(t => t.DetailList).Where(t => !t.IsNew);
                var dtlIds = deleteLists.SelectMany(t => t.DetailList).Where(t => !t.IsNew).Select(t => t.Id);
                DeleteItems(deleteItems);
                DB.Delete<DeliveryRePackingDetail>().Where(t => dtlIds.Contains(t.Id)).Execute();
                var listIds = deleteLists.Select(t => t.Id);
                // Bill rows are deleted last, after their lines and items.
                DB.Delete<DeliveryRePackingList>().Where(t => listIds.Contains(t.Id)).Execute();
            }

            // A carton line is resubmitted only when an item is new, deleted or dirty, or an item
            // was removed from it; !(!IsNew && !IsDeleted) equals IsNew || IsDeleted. Unchanged
            // lines are skipped.
            var details = entities.Where(t => !t.IsDeleted).SelectMany(t => t.DetailList).Where(t => !t.IsDeleted)
                .Where(t => t.DetailList.Any(x => !(!x.IsNew && !x.IsDeleted) || x.IsDirty) || t.DetailList.DeletedList.Any());

            // Labels for all affected items are loaded in one query and matched by No inside the
            // loop.
            var labelNos = details.SelectMany(t => t.DetailList).Select(t => t.LabelNo).Distinct();
            var packingLabels = Query<PackingLabelEx>().Where(t => labelNos.Contains(t.No))
                .Select(t => new
                {
                    t.No,
                    Item_Package_Rule_Id = t.ItemPackageRuleId,
                    Packing_Type_Id = t.PackingTypeId,
                })
                .ToList();

            // Cartons are loaded once with their Item eagerly, so box.Item below needs no further
            // query per line.
            var cIds = details.Select(t => t.CartonPackSpecificationId).Distinct();
            var cartons = Query<CartonPackSpecification>().Where(t => cIds.Contains(t.Id))
                .ToList(null, new EagerLoadOptions().LoadWith(CartonPackSpecification.ItemProperty));
            details.ForEach(t =>
            {
                var box = cartons.FirstOrDefault(x => x.Id == t.CartonPackSpecificationId);


                // Any item whose LabelNo has no PackingLabelEx row aborts the save with all
                // missing numbers listed; lines handled earlier in this loop have already been
                // submitted by then.
                var ls = t.DetailList.Select(x => x.LabelNo)
                    .Except(packingLabels.Select(x => x.No));
                if (ls.Any())
                    throw new ValidationException("以下物料在标签查询中未找到标签数据，请检查：" + string.Join("，", ls));

                var labels = new List<ApiLabelData>();
                t.DetailList.ForEach(x =>
                {
                    var label = packingLabels.First(o => o.No == x.LabelNo);
                    // Existing items pass their Id and new ones pass null with IsNewLabel set;
                    // IsFromOutBox is true whenever OutBoxLabelNo is non-empty.
                    labels.Add(new ApiLabelData
                    {
                        ReItemId = x.IsNew ? (double?)null : x.Id,
                        CustomerId = t.DeliveryRePackingList.CustomerId,
                        ItemCode = x.ItemCode,
                        ItemName = x.ItemName,
                        IsNewLabel = x.IsNew,
                        IsFromOutBox = x.OutBoxLabelNo.IsNotEmpty(),
                        IsOutBox = false,
                        LabelNo = x.LabelNo,
                        LineNo = x.LineNo,
                        OutBoxLabelNo = x.OutBoxLabelNo,
                        Qty = x.Qty,
                        ShippingOrderId = x.ShippingOrderId,
                        ShippingOrderNo = x.ShippingOrderNo,
                        Weight = x.Weight,
                        ShippingOrderSnId = x.ShippingOrderSnId,
                        ItemPackageRuleId = label.ItemPackageRuleId,
                        PackingTypeId = label.PackingTypeId
                    });
                });

                // BillId and DetailId are 0 for a new bill or line, paired with IsCreateBill and
                // IsCreateDetail taken from the same IsNew flags.
                var detailData = new ApiDetailData
                {//BubbleWeight-泡沫包装, BoxWeight-包装箱重量
                    IsCreateBill = t.DeliveryRePackingList.IsNew, IsCreateDetail = t.IsNew, IsUnbind = false, BubbleWeight = box.Item.BubbleWeight, BoxWeight = box.Item.Weight, CartonId = t.CartonPackSpecificationId, CartonCode = box.Code, CustomerId = t.DeliveryRePackingList.CustomerId, CartonName = box.Item.Name, LineNo = t.LineNo, SpecificationModel = t.CartonPackSpecification.SpecificationModel, BillNo = t.DeliveryRePackingList.No, Weight = t.Weight, BillId = t.DeliveryRePackingList.IsNew ? 0 : t.DeliveryRePackingList.Id, DetailId = t.IsNew ? 0 : t.Id, LabelList = labels, BillSourceType = SourceType.Internal, RequireDate = t.RequireDate
                };
                // The controller is resolved from AppRuntime.Service rather than called on this
                // instance.
                AppRuntime.Service.Resolve<RePackingListController>().SubmitRePackingDetail(detailData);
            });
        }

        /// <summary>
        /// Groups deleted lines by parent bill and deletes each bill whose DetailList holds only
        /// deleted lines. All is also true on an empty list, so a bill with no remaining lines is
        /// deleted too. For example, a bill whose two lines were both removed is deleted, while one
        /// that keeps a line stays.
        /// </summary>
        private static void DeleteDtls(IEnumerable<DeliveryRePackingDetail> deleteDtls)
        {
            var ids = new List<double>();
            foreach (var group in deleteDtls.GroupBy(t => t.DeliveryRePackingList))
            {
                if (group.Key.DetailList.All(x => x.IsDeleted))
                {
                    ids.Add(group.Key.Id);
                }
            }

            if (ids.Any())
            {
                DB.Delete<DeliveryRePackingList>().Where(t => ids.Contains(t.Id)).Execute();
            }
        }
    }
}
