using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using CYVIVO.AppServices.Services;
using CYVIVO.BasicData.Customers;
using CYVIVO.BasicData.EpPackageSpecifications;
using CYVIVO.BasicData.EpPackages;
using CYVIVO.BasicData.Items;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.WMS.Shipment.InterPackingPlans;
using CYVIVO.WMS.Shipment.PackingRequireBills.ViewModels;
using CYVIVO.WMS.Shipment.TailBoxs;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
    /// <summary>
    /// 装箱需求单
    /// </summary>
    public partial class PackingRequireBillController :DomainController
    {
        /// <summary>
		/// 批量修改装箱需求单明细纸箱类型
		/// </summary>
		/// <param name="ids">装箱需求单id</param>
		/// <param name="boxId">箱类型id</param>
		public virtual void UpdatePackingRequireDetailBox(List<double> ids, double boxId)
		{
			// All chunks run inside one transaction, so either every detail changes carton type or
			// none does.
			using (var trans = DbAccesserFactory.TransactionScope("WMS"))
            {
                // Ids are processed in chunks of 1000 to keep each Contains list bounded. Box
                // details are matched through their parent detail id.
                ids.SplitDataExecute(id =>
                {
                    //修改装箱需求单明细
                    DB.Update<PackingRequireDetail>()
                        .Set(p => p.CartonPackSpecificationId, boxId)
                        .Where(p => id.Contains(p.Id)).Execute();

                    //修改装箱需求单箱子明细
                    DB.Update<PackingRequireBoxDetail>()
                        .Set(p => p.CartonPackSpecificationId, boxId)
                        .Where(p => id.Contains(p.PackingRequireDetailId)).Execute();
                }, 1000);

                trans.Complete();
            }
		}

        /// <summary>
        /// 根据装箱需求单id加载明细
        /// </summary>
        /// <param name="billId"></param>
        /// <returns></returns>
        public virtual PackingRequireBill GetPackingRequireBillById(double billId)
        {
            // Detail and box-detail lists are loaded with the bill. Null is returned when the id
            // does not exist.
            var option = new EagerLoadOptions();
            option.LoadWith(PackingRequireBill.DetailListProperty);
            option.LoadWith(PackingRequireBill.BoxDetailListProperty);
            option.LoadWithViewProperty();

            return Query<PackingRequireBill>().Where(p => p.Id == billId).FirstOrDefault(option);
        }

        /// <summary>
        /// 调整顺序 保存
        /// </summary>
        /// <param name="data"></param>
        public virtual void UpdateRequireDetailOrders(AdjustOrderModel data)
        {
            EntityList<PackingRequireDetail> details = GetPackingRequireDetailByBillId(data.RequireBillId);
            // Without details there is nothing to renumber, so a missing or deleted bill is
            // rejected here.
            if (details == null || details.Count == 0)
            {
                throw new CYVIVO.Domain.Validation.ValidationException("该单据不存在于系统或者已被删除！");
            }
            EntityList<PackingRequireBoxDetail> boxDetails = GetRequireBoxDetailByBillId(data.RequireBillId);

            // Each of the four bounds must be set. Both ranges are inclusive, so bounds 4..5 move
            // the boxes numbered 4 and 5.
            var beforeAdjust = data.BeforeAdjust.Value;
            var beforeAdjustTo = data.BeforeAdjustTo.Value;
            var afterStartIndex = data.AfterAdjust.Value;
            var afterAdjustTo = data.AfterAdjustTo.Value;
            var beforeList = new List<int>();
            var afterList = new List<int>();
            //调整前的序号段
            for (int i = beforeAdjust; i <= beforeAdjustTo; i++)
            {
                beforeList.Add(i);
            }

            //调整后的序号段
            for (int j = afterStartIndex; j <= afterAdjustTo; j++)
            {
                afterList.Add(j);
            }

            //剩下的序号
            List<int> residueIndexs = details.Where(p => !afterList.Contains(p.StartAt)).OrderBy(p => p.StartAt).Select(p => p.StartAt).ToList();

            int residueIndex = 0;
            // Going in ascending StartAt keeps the boxes that are not moved in their original
            // relative order. Example: boxes 1..5, move 4..5 to 1..2. Residue is 3,4,5, so 1,2,3
            // become 3,4,5 and 4,5 become 1,2.
            details.OrderBy(p => p.StartAt).ForEach(e =>
            {
                //调整后的序号替换调整前的序号段
                if (beforeList.Contains(e.StartAt))
                {
                    // Every detail is one box, so StartAt, EndAt and BoxDefinition all carry the
                    // same new number.
                    e.StartAt = afterStartIndex;
                    e.EndAt = afterStartIndex;
                    e.BoxDefinition = e.StartAt.ToString();
                    afterStartIndex++;
                }
                else
                {
                    e.StartAt = residueIndexs[residueIndex];
                    e.EndAt = residueIndexs[residueIndex];
                    e.BoxDefinition = e.StartAt.ToString();
                    residueIndex++;
                }

                // Box details follow their detail's new number through BoxIndex. Without this they
                // would keep the old box numbers.
                if (boxDetails.Any(p => p.PackingRequireDetailId == e.Id))
                {
                    List<PackingRequireBoxDetail> tempBoxDetails = boxDetails.Where(p => p.PackingRequireDetailId == e.Id).ToList();
                    tempBoxDetails.ForEach(f => f.BoxIndex = e.StartAt);
                }

            });

            // Details and box details are saved together so their box numbers cannot drift apart.
            using (var trans = DbAccesserFactory.TransactionScope("WMS"))
            {
                RepositoryFactory.Save(details);
                RepositoryFactory.Save(boxDetails);
                trans.Complete();
            }
        }

        /// <summary>
		/// 获得装箱需求单唛头提示信息
		/// </summary>
		/// <param name="ids"></param>
		/// <returns></returns>
		public virtual string GetIsGenerateMarkNo(List<double> ids)
		{
			// Box details are loaded with the bills because the mark check reads them.
			var billList = Query<PackingRequireBill>().Where(p => ids.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWith(PackingRequireBill.BoxDetailListProperty));

            //获得已生成唛头的装箱需求单
            var entityList = new EntityList<PackingRequireBoxDetail>();
            List<string> nos = new List<string>();
            foreach (var item in billList)
            {
                // A bill counts as already marked only when none of its box details lacks a
                // MarkNo. A bill with no box details at all is also listed.
                var notmarks = item.BoxDetailList.Where(p => p.MarkNo == null||p.MarkNo=="").ToList();
                if (notmarks.Count == 0)
                {
                    nos.Add(item.No);
                }
            }

            string msg;
            if (nos.Count > 0)
            {
                string noString = string.Join(",", nos);
                msg = "单号【{0}】已生成唛头，重新生成需要重新打印唛头，确认是否重新生成唛头号？".L10nFormat(noString);
            }
            else
            {
                // Null means no bill needs a re-mark warning.
                msg = null;
            }

            return msg;
		}

        /// <summary>
        /// 根据单据id获取未排完的发运单明细
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<SelectDeliveryDetailViewModel> GetSelectSoDetailViewModels(SelectDeliveryDetailCriteria criteria)
        {
            EntityList<SelectDeliveryDetailViewModel> viewModels = new EntityList<SelectDeliveryDetailViewModel>();
            var orderStateList = new List<ShippingOrderState>
            {
                ShippingOrderState.Audited,
                ShippingOrderState.PartPicking,
                ShippingOrderState.Picking
            };
            // Only inter-company delivery orders in these states, from a sales department
            // containing this name and not yet on any bill, are offered. Once AddItemBySoDetails
            // sets PackingRequireBillNo, the order drops out of this list.
            var query = Query<SaleOutSODetail>().Where(p =>
                p.ShippingOrder.OrderType == ShippingOrderType.InterCompanyDelivery &&
                p.ShippingOrder.PackingRequireBillNo == string.Empty &&
                orderStateList.Contains(p.ShippingOrder.OrderState) && p.ShippingOrder.SalesDepartment.Contains("国际销售部"));
            if (criteria.SoNo.IsNotEmpty())
                query.Where(p => p.ShippingOrder.No.Contains(criteria.SoNo));
            if (criteria.ItemCode.IsNotEmpty())
                query.Where(p => p.Item.Code.Contains(criteria.ItemCode));
            if (criteria.ItemName.IsNotEmpty())
                query.Where(p => p.Item.Name.Contains(criteria.ItemName));
            if (criteria.SpecificationModel.IsNotEmpty())
                query.Where(p => p.Item.SpecificationModel.Contains(criteria.SpecificationModel));
            if (criteria.OrderNo.IsNotEmpty())
                query.Where(p => p.OrderNo.Contains(criteria.OrderNo));
            if (criteria.CustomerId.HasValue)
                query.Where(p => p.ShippingOrder.CustomerId == criteria.CustomerId);
            // The count is taken before paging so the total covers all matching rows, not just the
            // current page.
            var count = query.Count();

            EntityList<SaleOutSODetail> soDetails = query.OrderBy(p => p.ShippingOrderId).OrderBy(p => p.LineNo).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            if (soDetails.Count > 0)
            {
                soDetails.ForEach(
                    e => viewModels.Add(new SelectDeliveryDetailViewModel
                    {
                        ShippingOrderId = e.ShippingOrderId,
                        ShippingOrderNo = e.ShippingOrderNo,
                        SoDetailId = e.Id,
                        SoLineNo = e.LineNo,
                        OrderState = e.OrderState,
                        ItemId = e.ItemId,
                        ItemCode = e.ItemCode,
                        ItemName = e.ItemName,
                        SpecificationModel = e.ItemSpecificationModel,
                        ExpectQty = e.ExpectQty,
                        OrderNo = e.OrderNo,
                        OrderLineNo = e.OrderLineNo,
                        SaleOrderNo = e.SaleOrderNo,
                        Customer = e.CustomerShortName,
                        BomNumber = e.LotAtt08
                    })
                );
                viewModels.SetTotalCount(count);
                return viewModels;
            }
            // When nothing matches, the list is returned without a total count.
            return viewModels;
        }

        /// <summary>
        /// 添加需求单对应的发运单明细
        /// </summary>
        /// <param name="billId"></param>
        /// <param name="details"></param>
        public virtual void AddItemBySoDetails(double billId, List<SelectDeliveryDetailViewModel> details)
        {
            EntityList<PackingDeliveryDetail> packingDeliveryDetails = new EntityList<PackingDeliveryDetail>();
            // The bill is checked first so no shipping order is changed for a deleted bill.
            var requireBill = Query<PackingRequireBill>().Where(p => p.Id == billId).FirstOrDefault();
            if (requireBill == null)
            {
                throw new CYVIVO.Domain.Validation.ValidationException("该装箱需求单不存在于系统或已被删除，请刷新界面重新操作！");
            }
            var shippingOrderIds = details.Select(p => p.ShippingOrderId).Distinct().ToList();
            //获得对应的发运单
            var soList = AppRuntime.Service.Resolve<ShippingOrderService>()
                .GetShippingOrders(shippingOrderIds, new EagerLoadOptions().LoadWithViewProperty());

            var soDic = soList.ToDictionary(p => p.Id);
            var soDetailDic = details.GroupBy(p => p.ShippingOrderId).ToDictionary(p => p.Key, p => p.ToList());
            //状态
            var orderStates = new List<ShippingOrderState>
            {
                ShippingOrderState.Audited,
                ShippingOrderState.PartPicking,
                ShippingOrderState.Picking
            };
            soDetailDic.ForEach(e =>
            {
                if (soDic.TryGetValue(e.Key, out var so))
                {
                    var dbSoDetailIds = so.ShippingOrderDetailList.Where(p => orderStates.Contains(p.OrderState)).Select(p => p.Id).Distinct().ToList();
                    // Only the counts are compared. The caller must pass at least as many lines as
                    // the order has in these states, so an order cannot be split across
                    // selections.
                    if (e.Value.Count < dbSoDetailIds.Count) throw new CYVIVO.Domain.Validation.ValidationException("同发运单号的发运单明细必须全选！");
                    //更改状态为 已排
                    so.PackingRequireBillNo = requireBill.No;
                    so.ShippingOrderDetailList.Where(p => dbSoDetailIds.Contains(p.Id)).ForEach(
                        f => f.IsNewDetail = true);

                }

                // Link rows are created for every passed line, even when its shipping order was
                // not found in soDic.
                foreach (var t in e.Value)
                {
                    PackingDeliveryDetail temp = new PackingDeliveryDetail
                    {
                        ShippingOrderId = t.ShippingOrderId,
                        ShippingOrderDetailId = t.SoDetailId,
                        PackingRequireBillId = requireBill.Id
                    };
                    packingDeliveryDetails.Add(temp);
                }
            });

            //获得需求单以唛头分类的发运单明细
            var deliveryDetails = details
                .GroupBy(p => new { p.ItemId, p.BomNumber }).ToDictionary(p => p.Key, s => s.Sum(q => q.ExpectQty));

            var tailBoxes = Query<TailBox>().Where(p => p.InterPackingPlanNo == requireBill.InterPackingPlanNo).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            var interPackingPlans = Query<InterPackingPlan>().Where(p => p.No == requireBill.InterPackingPlanNo).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            // All tail boxes of one inter packing plan share a single number. A new one is fetched
            // only when the plan has none yet.
            string no = string.Empty;
            if (tailBoxes.Count > 0)
            {
                no = tailBoxes[0].No;
            }
            else
            {
                no = AppRuntime.Service.Resolve<TailBoxController>().GetTailBoxNo();
            }
            EntityList<TailBox> entities = new EntityList<TailBox>();
            foreach (var kvp in deliveryDetails)
            {
                bool flag = true;
                var tailBox = tailBoxes.FirstOrDefault(p => p.ItemId == kvp.Key.ItemId && p.BomNumber == kvp.Key.BomNumber);
                var intertailBox = interPackingPlans.FirstOrDefault(p => p.ItemId == kvp.Key.ItemId && p.BomNumber == kvp.Key.BomNumber);
                if (intertailBox != null)
                {
                    // This stays true when no plan line matches. When one matches, the existing
                    // tail box keeps its plan link only if it already points to that plan line.
                    flag = intertailBox.Id == tailBox?.InterPackingPlanId;
                }

                if (tailBox != null)
                {
                    // The added quantity counts as not yet packed. Example: Qty 20, PackQty 20,
                    // NotPackQty 0 plus 15 gives 35, 5 and 15.
                    tailBox.Qty += kvp.Value;
                    tailBox.PackQty -= kvp.Value;
                    tailBox.NotPackQty += kvp.Value;
                    tailBox.InterPackingPlanId = flag ? tailBox.InterPackingPlanId : null;
                }
                else
                {
                    tailBox = new TailBox()
                    {
                        No = no,
                        Qty = kvp.Value,
                        FullQty = kvp.Value,
                        NotPackQty = kvp.Value,
                        InterPackingPlanNo = requireBill.InterPackingPlanNo,
                        InterPackingPlanId = intertailBox?.Id,
                        PackingRequireBillId = requireBill.Id,
                        ItemId = kvp.Key.ItemId,
                        CustomerId = requireBill.CustomerId,
                        BomNumber = kvp.Key.BomNumber,
                        ProductType = intertailBox?.ProductType
                    };
                }
                entities.Add(tailBox);
            }

            // Orders, tail boxes and link rows are saved in one transaction, so either all are
            // stored or none.
            using (var trans = DbAccesserFactory.TransactionScope("WMS"))
            {
                RepositoryFactory.Save(soList);
                RepositoryFactory.Save(entities);
                RepositoryFactory.Save(packingDeliveryDetails);
                trans.Complete();
            }
        }

        /// <summary>
        /// 添加需求单对应的发运单明细排对应的关系
        /// </summary>
        ///<param name="soList"></param>
        public virtual void GreatePackingDeliveryDetails(EntityList<ShippingOrder> soList)
        {
            EntityList<PackingDeliveryDetail> packingDeliveryDetails = new EntityList<PackingDeliveryDetail>();
            var nos = soList.Where(p => p.PackingRequireBillNo != null && p.PackingRequireBillNo != "")
                .Select(p => p.PackingRequireBillNo).Distinct().ToList();
            soList.Where(p => p.PackingRequireBillNo != null && p.PackingRequireBillNo != "").ForEach(so =>
            {
                // One order may carry several bill numbers separated by commas. Every line of the
                // order is linked to each bill found, and unknown numbers yield no rows.
                var billNos = so.PackingRequireBillNo.Split(',').ToList();
                var billList = Query<PackingRequireBill>().Where(p => billNos.Contains(p.No)).ToList();
                billList.ForEach(t =>
                {
                    so.ShippingOrderDetailList.ForEach(d =>
                    {
                        PackingDeliveryDetail temp = new PackingDeliveryDetail
                        {
                            ShippingOrderId = so.Id,
                            ShippingOrderDetailId = d.Id,
                            PackingRequireBillId = t.Id
                        };
                        packingDeliveryDetails.Add(temp);
                    });
                });
            });

            RepositoryFactory.Save(packingDeliveryDetails);
        }
    }
}
