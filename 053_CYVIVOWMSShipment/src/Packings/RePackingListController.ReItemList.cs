/*
 * Works with the item lines of re-packing lists. It expands outer-box labels sent by a client into
 * the labels packed inside them, reads item lines by detail or by parent list, and writes require
 * dates back to lines and their parent list. Each method builds its own query through Query<> or
 * the repository, and the methods share no instance state. UpdateRequireDate relies on GetByPIds
 * to load every line of the given parent lists before it picks which ones to change.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.EventMessages.WMS.Shipment.Data;
using CYVIVO.Items;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Rbac.Users;
using CYVIVO.ShipPlan.ShippingInCns;
using CYVIVO.WMS.Shipment.Packings.Datas;
using CYVIVO.WMS.Shipment.Packings.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Core.Warehouses;

namespace CYVIVO.WMS.Shipment.Packings
{
    public partial class RePackingListController : DomainController,IRePackingListService
    {
        /// <summary>
        /// Replaces each outer-box entry in data.LabelList with one entry for each packing label
        /// stored under that box number. Non-box entries are kept as they are. An outer box with no
        /// stored labels adds nothing, and the outer-box entries themselves are dropped from the
        /// result.
        /// </summary>
        public virtual ApiDetailData ReverseOutBoxLabel(ApiDetailData data)
        {
            var allLabels = data.LabelList.Where(p => !p.IsOutBox).ToList();
            var allOutBoxs = data.LabelList.Where(p => p.IsOutBox).ToList();
            List<string> outBoxNos = allOutBoxs.Select(p => p.LabelNo).ToList();
            // Loads the labels for all boxes in one query, and the next line groups them by box
            // number, so the loop does dictionary lookups instead of one query per box.
            var outLabels = Query<PackingLabel>().Where(p => outBoxNos.Contains(p.PackageNo)).ToList();
            Dictionary<string, List<PackingLabel>> dict = outLabels.GroupBy(p => p.PackageNo).ToDictionary(p => p.Key, s => s.ToList());
            IEnumerable<string> nos = outLabels.Select(t => t.No);
            // Loads the order and item eagerly because each new entry reads so.Item and
            // so.ShippingOrder. Only serials that are neither delivery-packed nor shipped are
            // returned.
            var shippingOrderSns = Query<ShippingOrderSn>().Where(p => nos.Contains(p.SN)).Where(t => !t.IsDeliveryPacking).Where(t => !t.IsShipment).ToList(null, new EagerLoadOptions().LoadWith(ShippingOrderSn.ShippingOrderProperty).LoadWith(ShippingOrderSn.ItemProperty));
            List<PackingLabel> temp;
            foreach (var shipLabel in allOutBoxs)
            {
                //外箱包含的标签
                if (dict.TryGetValue(shipLabel.LabelNo, out temp))
                {
                    foreach (var label in temp)
                    {
                        var so = shippingOrderSns.FirstOrDefault(t => t.SN == label.No);
                        // A label whose serial has no row passing the filters above stops the
                        // whole call with a validation error.
                        if (so == null)
                        {
                            throw new ValidationException($"标签查询存在标签号{label.No},序列号状态表却不存在，请检查数据完整性。");
                        }

                        if (so.IsDeliveryPacking && shipLabel.IsNewLabel)
                        {
                            throw new ValidationException($"存在序列号【{label.No}】已被装箱，不允许再装");
                        }
                        // Qty comes from the packing label, but Weight is the item's unit weight
                        // (0 when unset) times the serial's own quantity, so 1.5 × 4 gives 6.
                        allLabels.Add(new ApiLabelData()
                        {
                            IsNewLabel = shipLabel.IsNewLabel,
                            IsOutBox = false,
                            IsFromOutBox = true,
                            ItemCode = so.Item.Code,
                            ItemName = so.Item.Name,
                            LabelNo = label.No,
                            LineNo = so.LineNo,
                            OutBoxLabelNo = label.PackageNo,
                            Qty = label.Qty,
                            ShippingOrderId = so.ShippingOrder.Id,
                            ShippingOrderNo = so.ShippingOrder.No,
                            ShippingOrderSnId = so.Id,
                            Weight = so.Item.Weight.GetValueOrDefault() * so.Qty,
                            CustomerId = so.ShippingOrder.CustomerId
                        });
                    }
                }
            }
            data.LabelList = allLabels;
            return data;
        }

        /// <summary>
        /// Reads the lines of one re-packing detail and left-joins the serial row and then the
        /// shipping order detail, only to add ProductType. ProductType stays empty when either join
        /// finds no row. The anonymous columns are mapped by name onto the view model.
        /// </summary>
        public virtual EntityList<DeliveryReItemListViewModel> GetReItemList(double detailId)
        {
            var query = (IEntityQueryer)Query<DeliveryReItemList>()
                  .Where(t => t.DeliveryRePackingDetailId == detailId)
                  .LeftJoin<ShippingOrderSn>((a, b) => a.ShippingOrderSnId == b.Id)
                  .LeftJoin<ShippingOrderSn, ShippingOrderDetail>((a, b) => a.ShippingOrderDetailId == b.Id)
                  .Select<ShippingOrderSn, ShippingOrderDetail>((a, b, c) => new
                  {
                      ErpBillNo = a.ErpBillNo,
                      ItemCode = a.ItemCode,
                      ItemName = a.ItemName,
                      Id = a.Id,
                      LabelNo = a.LabelNo,
                      LineNo = a.LineNo,
                      OutBoxLabelNo = a.OutBoxLabelNo,
                      Qty = a.Qty,
                      ShippingOrderNo = a.ShippingOrderNo,
                      Weight = a.Weight,
                      ProductType = c.ProductType
                  });
            return query.ToList<DeliveryReItemListViewModel>(null).AsEntityList();
        }

        /// <summary>
        /// Uses only the first id. From that line's parent list, it takes the lines under the other
        /// details and returns their latest non-null require date. It returns null for an empty
        /// array, an unknown id or when no dates exist.
        /// </summary>
        [Obsolete]
        public virtual DateTime? GetOtherBoxLatestRequireDate(double[] removeItemIds)
        {
            if (removeItemIds.Any())
            {
                var id = removeItemIds[0];
                var item = RF.GetById<DeliveryReItemList>(id, new EagerLoadOptions().LoadWith(DeliveryReItemList.DeliveryRePackingDetailProperty));
                if (item != null)
                {
                    var topId = item.DeliveryRePackingDetail.DeliveryRePackingListId;
                    var list = Query<DeliveryReItemList>()
                                          .Where(t => t.DeliveryRePackingDetailId != item.DeliveryRePackingDetailId)
                                          .Where(t => t.DeliveryRePackingDetail.DeliveryRePackingListId == topId)
                                          .Where(t => t.RequireDate != null)
                                          .Select(t => new { Require_Date = t.RequireDate }).ToList();
                    if (list.Any())
                    {
                        return list.Select(t => t.RequireDate).OrderByDescending(t => t).First();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Flat projection of line id, require date and parent list id. The underscore aliases are
        /// what ToList maps onto ReItemListData.
        /// </summary>
        public virtual IList<ReItemListData> GetReItemListByPids(double[] pids)
        {
            return Query<DeliveryReItemList>()
                     .Where(t => pids.Contains(t.DeliveryRePackingDetail.DeliveryRePackingListId))
                     .Select(t => new { Id = t.Id, Require_Date = t.RequireDate, Delivery_Re_Packing_List_Id = t.DeliveryRePackingDetail.DeliveryRePackingListId }).ToList<ReItemListData>();
        }

        /// <summary>
        /// A null eagerLoadOptions loads the lines without extra navigation data.
        /// </summary>
        public virtual EntityList<DeliveryReItemList> GetByPIds(double[] pids, EagerLoadOptions eagerLoadOptions = null)
        {
            return Query<DeliveryReItemList>()
                      .Where(t => pids.Contains(t.DeliveryRePackingDetail.DeliveryRePackingListId)).ToList(null, eagerLoadOptions);
        }

        /// <summary>
        /// relations maps a parent list id to the line ids to redate. Ids that are not under that
        /// parent are ignored, and parents with no lines are skipped.
        /// </summary>
        public void UpdateRequireDate(Dictionary<double, double[]> relations, DateTime requireDate)
        {
            var packingIds = relations.Select(t => t.Key).ToArray();

            var list = GetByPIds(packingIds);
            foreach (var re in relations)
            {
                var temp = list.Where(t => t.DeliveryRePackingDetail.DeliveryRePackingListId == re.Key).ToList<DeliveryReItemList>();
                if (temp.Any())
                {
                    temp.ForEach(t =>
                    {
                        if (re.Value.Contains(t.Id))
                        {
                            t.RequireDate = requireDate;
                            // Each changed line is saved on its own, before the parent is updated.
                            RepositoryFactory.Save(t);
                        }
                    });
                    // The maximum is taken over all lines of the parent, not just the changed
                    // ones. With lines dated the 3rd and the 10th, moving the 3rd to the 5th still
                    // gives the parent the 10th. Max skips nulls.
                    var max = temp.Max(t => t.RequireDate);
                    DB.Update<DeliveryRePackingList>().Where(t => t.Id == re.Key).Set(t => t.RequireDate, max).Execute();
                }
            }
        }

        /// <summary>
        /// Returns one sorted page of a detail's lines and then fills SpecificationModel from the
        /// item master using a single batched lookup by item code.
        /// </summary>
        public virtual EntityList<DeliveryReItemList> GetDeliveryReItemLists(double sourceId, IList<OrderInfo> sortInfo, PagingInfo pagingInfo)
        {
            var list = Query<DeliveryReItemList>()
                     .Where(p => p.DeliveryRePackingDetailId == sourceId)
                     .OrderBy(sortInfo)
                     .ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());

            var itemCodeList = list.Select(p => p.ItemCode).Distinct().ToList();
            // Codes must be unique among the returned items, since ToDictionary rejects duplicate
            // keys.
            var itemDic = Service.Resolve<ItemController>().GetItems(itemCodeList).ToDictionary(p => p.Code);

            list.ForEach(e =>
            {
                // A line whose code matches no item keeps its current SpecificationModel.
                if (itemDic.TryGetValue(e.ItemCode, out var item))
                {
                    e.SpecificationModel = item.SpecificationModel;
                }
            });
            return list;
        }

        /// <summary>
        /// Loads the shipping-in records whose ReItemListId is among the given line ids.
        /// </summary>
        private EntityList<ShippingInCnRecord> cmm(IEnumerable<double> temp)
        {
            var list = Query<ShippingInCnRecord>()
                     .Where(t => temp.Contains(t.ReItemListId))
                     .ToList();
            return list;
        }
    }
}
