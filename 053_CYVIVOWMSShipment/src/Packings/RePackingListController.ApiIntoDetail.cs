/*
 * Merges stored repacking-bill details into bills being edited, lists selectable items for one
 * box, checks a packing request, and builds the box data that the request asks for. GetAllBillInfo
 * fills each incoming bill with stored detail rows and their nested rows, but skips any the caller
 * already holds or has marked deleted. GetSelectReItemListViewModel filters and pages item rows,
 * then sets an expiration on each row from shipping-order detail data. The request's Type value
 * selects the ids that ValidationApiIntoDetailData checks. The same Type value selects the case in
 * GetRePackingDetailByApiIntoDetailData that looks those ids up.
 */
namespace CYVIVO.WMS.Shipment.Packings
{
    #region 引入命名空间引用
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.WMS.Shipment.Packings.ViewModels;
    using CYVIVO.WMS.Shipment.Packings.Datas;
    using CYVIVO.WMS.Shipment.ShippingBoxs;
    using CYVIVO.EventMessages.WMS.Shipment;
    using CYVIVO.WMS.Common;
    using CYVIVO.Core.Labels;
    using CYVIVO.Core.Items;
    using CYVIVO.Packages.ItemLabels;
    using Newtonsoft.Json;
    using CYVIVO.Oauth2Request;
    #endregion

    /// <summary>
    /// 发货装箱单服务
    /// </summary>
    public partial class RePackingListController : IRePackingListService
    {
        #region Public methods

        /// <summary>
        /// 组装数据
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public virtual EntityList<DeliveryRePackingList> GetAllBillInfo(EntityList<DeliveryRePackingList> list)
        {
            // Collects the distinct ids of the incoming bills so that their stored versions load
            // in one query.
            var idList = list.Select(p => p.Id).Distinct().ToList();
            // Eager-loads two levels for each stored bill: its detail rows and each detail's
            // nested rows, which the merge below walks through.
            var resultList = Query<DeliveryRePackingList>().Where(p => idList.Contains(p.Id))
                .ToList(eagerLoadOptions: new EagerLoadOptions()
                .LoadWith(DeliveryRePackingList.DetailListProperty)
                .LoadWith(DeliveryRePackingDetail.DetailListProperty));

            // When no stored bill matches, the incoming list is returned unchanged.
            if (resultList.Count <= 0)
            {
                return list;
            }
            // Keyed by bill id so that each incoming bill finds its stored version with one
            // lookup.
            var resultDic = resultList.ToDictionary(p => p.Id);
            foreach (var item in list)
            {
                if (resultDic.TryGetValue(item.Id, out var srcBill))
                {
                    foreach (var srcBillDetail in srcBill.DetailList)
                    {
                        // First case: the stored detail is also in the incoming bill and is not in
                        // its deleted list. Deleted entries are matched by converting GetId() to
                        // double before comparing with Id.
                        if (item.DetailList.Any(x => x.Id == srcBillDetail.Id)
                            && item.DetailList.DeletedList.All(x => Convert.ToDouble(x.GetId()) != srcBillDetail.Id))
                        {
                            foreach (var dtl in srcBillDetail.DetailList)
                            {
                                // A stored nested row is added to the matching incoming detail
                                // only if that detail neither holds it nor has deleted it.
                                // Example: the incoming detail holds row 1 and has deleted row 2,
                                // and the stored detail has rows 1, 2 and 3; only row 3 is added.
                                if (item.DetailList.Where(p => p.Id == srcBillDetail.Id).First().DetailList.All(x => x.Id != dtl.Id)
                                    && item.DetailList.Where(p => p.Id == srcBillDetail.Id).First().DetailList.DeletedList.All(x => Convert.ToDouble(x.GetId()) != dtl.Id))
                                {
                                    item.DetailList
                                    .Where(p => p.Id == srcBillDetail.Id)
                                    .First()
                                    .DetailList
                                    .Add(dtl);
                                }
                            }
                        }
                        // Second case, which excludes the first: the stored detail is absent from
                        // the incoming bill and was not deleted there, so it is added whole.
                        if (item.DetailList.All(x => x.Id != srcBillDetail.Id)
                            && item.DetailList.DeletedList.All(x => Convert.ToDouble(x.GetId()) != srcBillDetail.Id))
                        {
                            foreach (var dtl in srcBillDetail.DetailList)
                            {
                                if (srcBillDetail.DetailList.All(x => x.Id != dtl.Id)
                                    && srcBillDetail.DetailList.DeletedList.All(x => Convert.ToDouble(x.GetId()) != dtl.Id))
                                {
                                    srcBillDetail.DetailList.Add(dtl);
                                }
                            }
                            // The stored detail object itself goes into the incoming bill's detail
                            // list, along with its nested rows.
                            item.DetailList.Add(srcBillDetail);
                        }
                    }
                }
            }
            // Returns the same list instance that was passed in, now changed in place.
            return list;
        }

        /// <summary>
        /// 取得
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<SelectReItemListViewModel> GetSelectReItemListViewModel(SelectReItemListViewModelCriteria criteria)
        {
            // Base view-model query; each filter below is added only when its criterion is set.
            var query = Query<SelectReItemListViewModel>();
            // Item rows that belong to other boxes (detail id differs from BoxId) of the same bill
            // (BillId), reached through a left join to the detail.
            var reItemList = Query<DeliveryReItemList>().LeftJoin<DeliveryRePackingDetail>((a, b) => a.DeliveryRePackingDetailId == b.Id)
                .Where<DeliveryRePackingDetail>((c, d) => d.Id != criteria.BoxId && d.DeliveryRePackingListId == criteria.BillId)
                .ToList();
            var billAssignIdList = reItemList.Select(p => p.AssignId).ToList();
            // When other boxes hold items, their AssignId values come first, then any existing
            // criteria.AssignIds, all joined by commas into criteria.AssignIds. Example: other
            // rows "5" and "7" with criteria "9" give "5,7,9". When they hold none, AssignIds is
            // left as given.
            if (billAssignIdList.Count > 0)
            {
                if (!string.IsNullOrEmpty(criteria.AssignIds))
                {
                    billAssignIdList.Add(criteria.AssignIds);
                }
                criteria.AssignIds = string.Join(",", billAssignIdList);
            }
            // The customer filter applies only to a positive id; null or zero means any customer.
            if (criteria.CustomerId != null && criteria.CustomerId > 0)
            {
                query.Where(p => p.CustomerId == criteria.CustomerId);
            }
            // Text criteria are substring matches, and all of those that are set apply together.
            if (!String.IsNullOrEmpty(criteria.ShippingOrderNo))
            {
                query.Where(p => p.ShippingOrderNo.Contains(criteria.ShippingOrderNo));
            }
            if (!String.IsNullOrEmpty(criteria.ItemCode))
            {
                query.Where(p => p.ItemCode.Contains(criteria.ItemCode));
            }
            if (!String.IsNullOrEmpty(criteria.ItemName))
            {
                query.Where(p => p.ItemName.Contains(criteria.ItemName));
            }
            if (!string.IsNullOrEmpty(criteria.OutBoxLabelNo))
            {
                query.Where(p => p.OutBoxLabelNo.Contains(criteria.OutBoxLabelNo));
            }
            if (!string.IsNullOrEmpty(criteria.LabelNo))
            {
                query.Where(p => p.LabelNo.Contains(criteria.LabelNo));
            }
            // Sorting is applied before paging, so the page holds the rows from the sorted order.
            query.OrderBy(criteria.OrderInfoList);
            var entityList = query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            // Shipping-order details are fetched only for the rows on the current page. The
            // expiration for each row then comes from its shipping order id and item id.
            var dtlDataDic = this.GetShippingInCnDetails(entityList.Select(t => t.ShippingOrderId).ToArray());
            entityList.ForEach(t => t.Expiration = dtlDataDic.ComputeExpiration(t.ShippingOrderId, t.ItemId));
            return entityList;
        }

        /// <summary>
        /// 发货装箱验证数据
        /// </summary>
        /// <param name="data"></param>
        public virtual void ValidationApiIntoDetailData(ApiIntoDetailData data)
        {
            // Type chooses which ids must be positive. Any Type other than 0, 1 or 2 passes
            // without checks.
            switch (data.Type)
            {
                // Type 0 opens an existing box detail, so it needs a DetailId.
                case 0:
                    if (!data.DetailId.HasValue || data.DetailId.Value <= 0)
                    {
                        throw new ValidationException("发货装箱明细Id为空".L10N());
                    }
                    break;
                // Type 1 starts a new bill from a carton size alone, so it needs a CartonId.
                case 1:
                    if (!data.CartonId.HasValue || data.CartonId.Value <= 0)
                    {
                        throw new ValidationException("未选择装箱规格".L10N());
                    }
                    break;
                // Type 2 adds a new box to an existing bill, so it needs both a CartonId and a
                // BillId.
                case 2:
                    if (!data.CartonId.HasValue || data.CartonId.Value <= 0)
                    {
                        throw new ValidationException("未选择装箱规格".L10N());
                    }
                    if (!data.BillId.HasValue || data.BillId.Value <= 0)
                    {
                        throw new ValidationException("未选择发货装箱单".L10N());
                    }
                    break;
            }
        }

        /// <summary>
        /// 通过发货装箱单明细获取装箱表数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public virtual ApiDetailData GetRePackingDetailByApiIntoDetailData(ApiIntoDetailData data)
        {
            // This empty object is returned when Type matches none of the cases.
            ApiDetailData apiDetailData = new ApiDetailData();
            switch (data.Type)
            {
                case 0://发货装箱单明细
                    // View properties are loaded because the response reads the parent bill's
                    // customer and the carton specification's item model through navigations.
                    var dtl = RF.GetById<DeliveryRePackingDetail>(data.DetailId, new EagerLoadOptions().LoadWithViewProperty());
                    if (dtl == null)
                    {
                        throw new ValidationException("发货装箱明细已被删除，请刷新页面后重新选择".L10N());
                    }
                    // Both flags are false because the bill and the box detail already exist.
                    apiDetailData = new ApiDetailData
                    {
                        IsCreateBill = false,
                        IsCreateDetail = false,
                        BillId = dtl.DeliveryRePackingListId,
                        BillNo = dtl.DeliveryRePackingListNo,
                        DetailId = dtl.Id,
                        LineNo = dtl.LineNo,
                        CartonId = dtl.CartonPackSpecificationId,
                        CartonCode = dtl.CartonPackSpecificationCode,
                        CartonName = dtl.CartonPackSpecificationName,
                        Weight = dtl.Weight,
                        BubbleWeight = dtl.BubbleWeight,
                        CustomerId = dtl.DeliveryRePackingList.CustomerId,
                        LabelList = new List<ApiLabelData>(),
                        SpecificationModel = dtl.CartonPackSpecification.Item.SpecificationModel
                    };
                    // All item rows packed in this box detail.
                    var tdl = Query<DeliveryReItemList>()
                        .Where(p => p.DeliveryRePackingDetailId == dtl.Id)
                        .ToList();
                    // A null outer-box label number is mapped to an empty string, so every loose
                    // item falls into one group under the empty key.
                    var kvp = tdl
                        .GroupBy(p => p.OutBoxLabelNo ?? string.Empty)
                        .ToDictionary(p => p.Key, s => s.ToList());
                    // Distinct non-empty outer-box numbers, used to fetch their packing labels in
                    // one query.
                    var outBoxNos = tdl.Where(p => p.OutBoxLabelNo.IsNotEmpty())
                        .Select(p => p.OutBoxLabelNo)
                        .Distinct()
                        .ToList();
                    var packingLabelList = Query<PackingLabelEx>()
                        .Where(p => outBoxNos.Contains(p.No))
                        .ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
                    foreach (var item in kvp)
                    {
                        // Each loose item becomes its own label entry, with IsOutBox false and the
                        // fields copied from the row.
                        if (item.Key.IsNullOrEmpty())
                        {
                            foreach (var itemDtl in item.Value)
                            {
                                apiDetailData.LabelList.Add(new ApiLabelData
                                {
                                    IsNewLabel = false,
                                    IsOutBox = false,
                                    ShippingOrderSnId = itemDtl.ShippingOrderSnId,
                                    ItemCode = itemDtl.ItemCode,
                                    ItemName = itemDtl.ItemName,
                                    LabelNo = itemDtl.LabelNo,
                                    LineNo = itemDtl.LineNo,
                                    OutBoxLabelNo = itemDtl.OutBoxLabelNo,
                                    Qty = itemDtl.Qty,
                                    ShippingOrderId = itemDtl.ShippingOrderId,
                                    ShippingOrderNo = itemDtl.ShippingOrderNo,
                                    Weight = itemDtl.Weight,
                                    CustomerId = dtl.DeliveryRePackingList.CustomerId
                                });
                            }
                        }
                        else
                        {
                            // An outer-box group becomes one entry: item fields come from the
                            // packing label, Qty and Weight are summed over the group, and the
                            // shipping order is taken from the group's first row. Example: rows
                            // with qty 3 and 5 and weight 1.2 and 2.0 under one box give qty 8 and
                            // weight 3.2.
                            var packingLabel = packingLabelList.FirstOrDefault(p => p.No == item.Key);
                            if (packingLabel == null)
                            {
                                // An outer-box number with no packing label aborts the whole
                                // result rather than skipping that group.
                                throw new ValidationException("外箱标签{0}不存在，请检查数据".L10nFormat(item.Key));
                            }
                            apiDetailData.LabelList.Add(new ApiLabelData
                            {
                                IsNewLabel = false,
                                IsOutBox = true,
                                ItemCode = packingLabel.ItemCode,
                                ItemName = packingLabel.ItemName,
                                LabelNo = packingLabel.No,
                                Qty = item.Value.Sum(p => p.Qty),
                                ShippingOrderId = item.Value.First().ShippingOrderId,
                                Weight = item.Value.Sum(p => p.Weight),
                                CustomerId = dtl.DeliveryRePackingList.CustomerId
                            });
                        }
                    }
                    break;
                // Type 1 builds a new bill and its first box from the carton specification.
                case 1://纯装箱
                    //包装箱规格。
                    var cartonPack = RF.GetById<CartonPackSpecification>(data.CartonId, new EagerLoadOptions().LoadWithViewProperty());
                    if (cartonPack == null)
                    {
                        throw new ValidationException("纸箱规格已被删除，请刷新页面后重新选择".L10N());
                    }
                    // Both flags are true. The bill number comes from GetDeliveryRePackingNo, the
                    // line starts at 1 and the weight at 0, and BillId and CustomerId are left
                    // unset.
                    apiDetailData = new ApiDetailData
                    {
                        IsCreateBill = true,
                        IsCreateDetail = true,
                        BillNo = this.GetDeliveryRePackingNo(),
                        LineNo = 1,
                        CartonId = cartonPack.Id,
                        CartonCode = cartonPack.Code,
                        CartonName = cartonPack.ItemName,
                        SpecificationModel = cartonPack.Item.SpecificationModel,
                        Weight = 0,
                        BubbleWeight = cartonPack.BubbleWeight,
                        LabelList = new List<ApiLabelData>()
                    };
                    break;
                case 2://单据纯装箱
                    //发货单信息
                    var shippingApp = RF.GetById<DeliveryRePackingList>(data.BillId, new EagerLoadOptions().LoadWithViewProperty());
                    if (shippingApp == null)
                    {
                        throw new ValidationException("发货装箱单已被删除，请刷新页面后重新选择".L10N());
                    }
                    //包装箱规格
                    var cartonPack1 = RF.GetById<CartonPackSpecification>(data.CartonId, new EagerLoadOptions().LoadWithViewProperty());
                    if (cartonPack1 == null)
                    {
                        throw new ValidationException("纸箱规格已被删除，请刷新页面后重新选择".L10N());
                    }
                    var lineNo = 0;
                    var detailCount = shippingApp.DetailList.Count();
                    if (detailCount > 0)
                    {
                        lineNo = shippingApp.DetailList.Max(p => p.LineNo);
                    }
                    // IsCreateBill is false and IsCreateDetail is true, because the box is new but
                    // belongs to the loaded bill and its customer.
                    apiDetailData = new ApiDetailData
                    {
                        IsCreateBill = false,
                        IsCreateDetail = true,
                        BillNo = shippingApp.No,
                        BillId = shippingApp.Id,
                        LineNo = lineNo + 1,
                        CartonId = cartonPack1.Id,
                        CartonCode = cartonPack1.Code,
                        CartonName = cartonPack1.ItemName,
                        Weight = 0,
                        BubbleWeight = cartonPack1.BubbleWeight,
                        SpecificationModel = cartonPack1.Item.SpecificationModel,
                        CustomerId = shippingApp.CustomerId,
                        LabelList = new List<ApiLabelData>()
                    };
                    break;
            }
            // Returns the data built by the matching case, or the empty default for any other
            // Type.
            return apiDetailData;
        }

        #endregion Public methods
    }
}
