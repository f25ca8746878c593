/*
 * Packing-requirement bill operations for box numbering and sale-out shipping orders.
 * UpdateRequireDetailOrders renumbers requirement details moved from one box range into another
 * and carries the new numbers to their box details. GetSelectSoDetailViewModels pages through
 * eligible jewellery-picking sale-out lines that no bill has claimed yet. AddItemBySoDetails
 * attaches chosen lines to a bill, stamps their shipping orders and adds the quantities to tail
 * boxes, while GreatePackingDeliveryDetails links each detail of completed orders to the bills
 * named on them. The first two write methods build all changes in memory and save them in one WMS
 * transaction; the last saves without its own scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Data.Transaction;
using CYVIVO.Data;
using System.Data;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.Shipment.PackingRequireBills.ViewModels;
using CYVIVO.WMS.Shipment.TailBoxs;
using CYVIVO.WMS.Shipment.InterPackingPlans;
using ShippingOrderType = CYVIVO.Core.Enums.OrderType;


namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
    /// <summary>
    /// 装箱需求单领域类
    /// </summary>
    public partial class PackingRequireBillController : DomainController
    {
        #region 实体操作


        #endregion

        #region 查询

        #endregion

        #region 创建装箱需求单
        /// <summary>
        /// 大货柜，治具大包调整顺序
        /// 功能描述：调整之后没有调整的包号有序排列，调整的包号放到原包号的后面再进行有序排序。
        /// </summary>
        /// <param name="data">调整参数（装箱单需求Id、调整前包号范围、需要调整到的包号范围）</param>
        public virtual void UpdateRequireDetailOrders(ViewModels.AdjustOrderModel data)
        {
            // Each requirement detail is treated as one box, since StartAt and EndAt are set equal
            // below.
            EntityList<PackingRequireDetail> requireDetails = GetPackingRequireDetailByBillId(data.RequireBillId);
            /*为空的时候就报错*/
            if (requireDetails == null || requireDetails.Count <= 0)
            {
                throw new ValidationException("该单据不存在于系统或者已被删除！");
            }
            // Box details are loaded once so their BoxIndex can follow the new StartAt of their
            // parent requirement detail.
            EntityList<PackingRequireBoxDetail> boxDetails = GetRequireBoxDetailByBillId(data.RequireBillId);
            int beforeStart = data.BeforeAdjust.Value;
            int beforeEnd = data.BeforeAdjustTo.Value;
            int afterStartIndex = data.AfterAdjust.Value;//记录移动的最后一个包号
            int afterEnd = data.AfterAdjustTo.Value;
            List<int> beforeList = new List<int>();
            List<int> afterList = new List<int>();
            // Both ranges are inclusive; beforeList holds the box numbers being moved, afterList
            // the numbers they will take.
            for (int i = beforeStart; i <= beforeEnd; i++)
            {//包号的长度
                beforeList.Add(i);
            }
            for (int i = afterStartIndex; i <= afterEnd; i++)
            {//包号的长度
                afterList.Add(i);
            }
            // These are the numbers left for unmoved details: every current StartAt outside the
            // target range, ascending. Example: boxes 1–5, moving 1–2 to 4–5, gives afterList
            // [4,5] and residue [1,2,3].
            List<int> residueIndexs = requireDetails.Where(p => !afterList.Contains(p.StartAt)).OrderBy(p => p.StartAt).Select(p => p.StartAt).ToList();
            int residueIndex = 0;
            // OrderBy sorts when enumeration starts, so the walk follows the original StartAt
            // order even though StartAt changes inside. Continuing the example: 1→4, 2→5, then
            // 3→1, 4→2, 5→3.
            requireDetails.OrderBy(p => p.StartAt).ForEach(e =>
            {
                if (beforeList.Contains(e.StartAt))
                {
                    // Moved details take consecutive numbers from the target start, keeping their
                    // relative order.
                    e.StartAt = afterStartIndex;
                    e.EndAt = afterStartIndex;
                    e.BoxDefinition = e.StartAt.ToString();
                    afterStartIndex++;
                }
                else
                {
                    // Unmoved details take the free numbers in order, closing the gap left by the
                    // moved range.
                    e.StartAt = residueIndexs[residueIndex];
                    e.EndAt = residueIndexs[residueIndex];
                    e.BoxDefinition = e.StartAt.ToString();
                    residueIndex++;
                }
                // All box details of this requirement detail are repointed so box rows stay
                // matched to the renumbered box.
                if (boxDetails.Any(p => p.PackingRequireDetailId == e.Id))
                {
                    var bDetail = boxDetails.Where(p => p.PackingRequireDetailId == e.Id).ToList();
                    bDetail.ForEach(f => f.BoxIndex = e.StartAt);
                }
            });
            // Both lists are saved together so requirement details and box details cannot end up
            // with different numbering.
            using (SingleTransactionScope tranScope = DbAccesserFactory.TransactionScope("WMS"))
            {
                RepositoryFactory.Save(requireDetails);
                RepositoryFactory.Save(boxDetails);
                tranScope.Complete();
            }
        }

        /// <summary>
        /// 获得销售出库单成品明细
        /// </summary>
        public virtual EntityList<SelectDeliveryDetailViewModel> GetSelectSoDetailViewModels(ViewModels.SelectDeliveryDetailCriteria criteria)
        {
            EntityList<SelectDeliveryDetailViewModel> viewModels = new EntityList<SelectDeliveryDetailViewModel>();
            // Only shipping orders that are audited or in (partial) picking are offered.
            List<ShippingOrderState> orderStateList = new List<ShippingOrderState>() { ShippingOrderState.Audited, ShippingOrderState.PartPicking, ShippingOrderState.Picking };
            // Base filter: jewellery-picking orders with no packing requirement bill yet and a
            // sales department containing the international sales department name.
            var list = Query<SaleOutSODetail>().Where(p => (p.ShippingOrder.OrderType == ShippingOrderType.首饰拣货) && p.ShippingOrder.PackingRequireBillNo == string.Empty && orderStateList.Contains(p.ShippingOrder.OrderState)&& p.ShippingOrder.SalesDepartment.Contains("国际销售部"));
            if (criteria.SoNo.IsNotEmpty())
                list.Where(p => p.ShippingOrder.No.Contains(criteria.SoNo));
            if (criteria.ItemCode.IsNotEmpty())
                list.Where(p => p.Item.Code.Contains(criteria.ItemCode));
            if (criteria.ItemName.IsNotEmpty())
                list.Where(p => p.Item.Name.Contains(criteria.ItemName));
            if (criteria.SpecificationModel.IsNotEmpty())
                list.Where(p => p.Item.SpecificationModel.Contains(criteria.SpecificationModel));
            if (criteria.OrderNo.IsNotEmpty())
                list.Where(p => p.OrderNo.Contains(criteria.OrderNo));
            if (criteria.CustomerId.HasValue)
                list.Where(p => p.ShippingOrder.CustomerId == criteria.CustomerId);

            // The total is counted before paging so the grid can show the full row count.
            int totalCount = list.Count();
            // Paging is applied here, with view properties eager-loaded so the item and customer
            // fields read below are filled.
            var soDetails = list.OrderBy(p => p.ShippingOrderId).OrderBy(p => p.LineNo).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            // An empty page returns the empty list without setting a total count.
            if (soDetails.Count <= 0) return viewModels;

            soDetails.ForEach(e =>
            {
                SelectDeliveryDetailViewModel viewModel = new SelectDeliveryDetailViewModel();
                viewModel.ShippingOrderId = e.ShippingOrderId;
                viewModel.ShippingOrderNo = e.ShippingOrderNo;
                viewModel.SoDetailId = e.Id;
                viewModel.SoLineNo = e.LineNo;
                viewModel.OrderState = e.OrderState;
                viewModel.ItemId = e.ItemId;
                viewModel.ItemCode = e.ItemCode;
                viewModel.ItemName = e.ItemName;
                viewModel.SpecificationModel = e.ItemSpecificationModel;
                viewModel.ExpectQty = e.ExpectQty;
                viewModel.OrderNo = e.OrderNo;
                viewModel.OrderLineNo = e.OrderLineNo;
                viewModel.SaleOrderNo = e.SaleOrderNo;
                viewModel.Customer = e.CustomerShortName;
                viewModel.BomNumber = e.LotAtt08;
                viewModels.Add(viewModel);
            });
            viewModels.SetTotalCount(totalCount);
            return viewModels;
        }

        /// <summary>
        /// 增加成品
        /// </summary>
        public virtual void AddItemBySoDetails(double billId, List<SelectDeliveryDetailViewModel> details)
        {
            EntityList<PackingDeliveryDetail> packingDeliveryDetails = new EntityList<PackingDeliveryDetail>();
            //发运单对应需求装箱单
            var requireBill = Query<PackingRequireBill>().Where(p => p.Id == billId).FirstOrDefault();
            if (requireBill == null)
            {
                throw new ValidationException("该装箱需求单不存在于系统或已被删除，请刷新界面重新操作！");
            }
            //同发运单号的发运单明细必须全选
            var soIds = details.Select(p => p.ShippingOrderId).Distinct().ToList();
            // Orders are loaded with view properties so their detail lists can be checked and
            // updated below.
            var soList = Resolve<ShippingOrderService>().GetShippingOrders(soIds, new EagerLoadOptions().LoadWithViewProperty());
            Dictionary<double, ShippingOrder> shippingOrderDic = soList.ToDictionary(p => p.Id);
            // Selected lines are grouped per shipping order so completeness is checked one order
            // at a time.
            Dictionary<double, List<SelectDeliveryDetailViewModel>> groups = details.GroupBy(p => p.ShippingOrderId).ToDictionary(p => p.Key, p => p.ToList());
            List<ShippingOrderState> orderStateList = new List<ShippingOrderState>() { ShippingOrderState.Audited, ShippingOrderState.PartPicking, ShippingOrderState.Picking };
            groups.ForEach(e =>
            {
                ShippingOrder shippingOrder;
                // An order id not returned by the service skips the check and stamping, but its
                // selected lines still get delivery links below.
                if (shippingOrderDic.TryGetValue(e.Key, out shippingOrder))
                {
                    // Counts the order's details in the allowed states. Selecting fewer throws,
                    // and since nothing is saved yet the whole call is rejected. Example: 3
                    // eligible details with 2 selected gives the error.
                    var dbSoDetailIds = shippingOrder.ShippingOrderDetailList.Where(p => orderStateList.Contains(p.OrderState)).Select(p => p.Id).Distinct().ToList();
                    if (e.Value.Count < dbSoDetailIds.Count)
                        throw new ValidationException("同发运单号的发运单明细必须全选！");

                    //箱单需求单
                    shippingOrder.PackingRequireBillNo = requireBill.No;
                    //发运单明细关联
                    shippingOrder.ShippingOrderDetailList.Where(p => dbSoDetailIds.Contains(p.Id)).ForEach(f => f.IsNewDetail = true);
                }
                // One link row per selected line ties the shipping order detail to the bill.
                foreach (var f in e.Value)
                {
                    var packingDeliveryDetail = new PackingDeliveryDetail()
                    {
                        ShippingOrderId = f.ShippingOrderId,//发运单Id
                        ShippingOrderDetailId = f.SoDetailId,//发运单明细Id
                        PackingRequireBillId = requireBill.Id
                    };
                    packingDeliveryDetails.Add(packingDeliveryDetail);
                }
            });
            //维护到装箱需求单明细
            var groupSoDetails = details.GroupBy(p => new { p.ItemId, p.BomNumber }).ToDictionary(p => p.Key, p => p.Sum(s => s.ExpectQty));
            //尾箱最新状态
            EntityList<TailBox> tailBoxList = Query<TailBox>().Where(p => p.InterPackingPlanNo == requireBill.InterPackingPlanNo).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            //计划最新状态
            EntityList<InterPackingPlan> packingPlanList = Query<InterPackingPlan>().Where(p => p.No == requireBill.InterPackingPlanNo).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            // All new tail boxes of this call share one number: that of the plan's first existing
            // tail box, or a fresh one from TailBoxController when the plan has none.
            string no = string.Empty;
            if (tailBoxList.Count>0) {
                no = tailBoxList[0].No;
            } else {
                no = Resolve<TailBoxController>().GetTailBoxNo();
            }
            EntityList<TailBox> tailBoxes = new EntityList<TailBox>();
            foreach (var kvp in groupSoDetails)
            {
                bool isAdd = true;
                var tailBox = tailBoxList.FirstOrDefault(p => p.ItemId == kvp.Key.ItemId && p.BomNumber == kvp.Key.BomNumber);
                var packingPlan = packingPlanList.FirstOrDefault(p => p.ItemId == kvp.Key.ItemId && p.BomNumber == kvp.Key.BomNumber);
                // isAdd stays true when no plan line matches the item and BOM. Otherwise it is
                // true only if the existing tail box already points at that plan line.
                if (packingPlan != null) {
                    isAdd = packingPlan.Id == tailBox?.InterPackingPlanId;
                }
                // An existing tail box with Qty 10 receiving 5 ends with Qty 15, and FullQty and
                // NotPackQty likewise rise by 5.
                if (tailBox != null)
                {
                    //增加待装箱尾箱数
                    tailBox.Qty = tailBox.Qty + kvp.Value;
                    //增加尾箱总数、未装箱数
                    tailBox.FullQty = tailBox.FullQty + kvp.Value;
                    tailBox.NotPackQty = tailBox.NotPackQty + kvp.Value;
                    // When the tail box is tied to a different plan line than the matching one,
                    // its plan link is cleared.
                    tailBox.InterPackingPlanId = isAdd ? tailBox.InterPackingPlanId : null;
                }
                else
                {
                    // A new tail box starts with all three quantities equal to the summed amount
                    // and takes customer, plan number and bill from the requirement bill. Plan id
                    // and product type come from the matching plan line and stay null without one.
                    tailBox = new TailBox()
                    {
                        No = no,
                        Qty = kvp.Value,
                        FullQty = kvp.Value,
                        NotPackQty = kvp.Value,
                        InterPackingPlanNo = requireBill.InterPackingPlanNo,
                        InterPackingPlanId = packingPlan?.Id,
                        PackingRequireBillId = requireBill.Id,
                        ItemId = kvp.Key.ItemId,
                        CustomerId = requireBill.CustomerId,
                        BomNumber = kvp.Key.BomNumber,
                        ProductType = packingPlan?.ProductType
                    };
                }
                // Updated existing tail boxes are collected too, so their quantities are saved
                // with the new ones.
                tailBoxes.Add(tailBox);
            }

            // Order stamping, tail boxes and delivery links are committed together.
            using (var scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                RepositoryFactory.Save(soList);
                RepositoryFactory.Save(tailBoxes);
                RepositoryFactory.Save(packingDeliveryDetails);
                scope.Complete();
            }
        }

        /// <summary>
        /// 销售出库单完成时，同步装箱需求单发运单信息
        /// </summary>
        public virtual void GreatePackingDeliveryDetails(EntityList<ShippingOrder> soList)
        {
            EntityList<PackingDeliveryDetail> packingDeliveryDetails = new EntityList<PackingDeliveryDetail>();

            // Orders without a packing requirement bill number are skipped.
            soList.Where(p => p.PackingRequireBillNo != null && p.PackingRequireBillNo != "").ForEach(so =>
            {
                //发运单需求装箱单号
                var billNos = so.PackingRequireBillNo.Split(',').ToList();

                // Bills are queried once per order; numbers with no matching bill produce no rows.
                EntityList<PackingRequireBill> packingRequireBillList = Query<PackingRequireBill>().Where(p => billNos.Contains(p.No)).ToList();
                //发运单对应的装箱单
                packingRequireBillList.ForEach(t =>
                {
                    if (so.ShippingOrderDetailList.Count() > 0)
                    {
                        // Every detail of the order is linked regardless of its state, giving
                        // details × bills rows per order.
                        foreach (var detail in so.ShippingOrderDetailList)
                        {
                            PackingDeliveryDetail packingDeliveryDetail = new PackingDeliveryDetail();
                            packingDeliveryDetail.ShippingOrderId = so.Id;
                            packingDeliveryDetail.ShippingOrderDetailId = detail.Id;
                            packingDeliveryDetail.PackingRequireBillId = t.Id;
                            packingDeliveryDetails.Add(packingDeliveryDetail);
                        }
                    }
                });
            });
            // All collected links are saved in one call, with no transaction scope opened here.
            RepositoryFactory.Save(packingDeliveryDetails);
        }


        #endregion
    }
}
