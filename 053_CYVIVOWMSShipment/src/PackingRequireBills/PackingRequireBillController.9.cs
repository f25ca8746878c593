using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Options;
using CYVIVO.Domain.Loggers;
using CYVIVO.Common;
using CYVIVO.Documents.Attributes;
using CYVIVO.Documents.Bills;
using CYVIVO.Domain.Validation;
using CYVIVO.Core.ReportLabel;
using CYVIVO.Data.Transaction;
using CYVIVO.Bar;
using CYVIVO.WMS.Shipment.PackingRequireBills.Datas;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.WMS.Shipment.Inventory_TailBox;
using CYVIVO.Management.Data.Commom;
using Newtonsoft.Json.Linq;
using CYVIVO.WMS.Shipment.TailBoxs;
using CYVIVO.WMS.Shipment.InterPackingPlans;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
    /// <summary>
    /// 出货包装单逆装箱操作控制器
    /// </summary>

    public partial class PackingRequireBillController : DomainController
    {
        #region 国际销售单 单据逆装箱提箱操作

        /// <summary>
        /// 装箱完成  逆装箱
        /// </summary>
        public virtual InterOutCollectData ReverseOutBoxLabel(InterOutCollectData data)
        {
            // Entries that are not outer boxes pass through unchanged. Outer box entries are
            // dropped and replaced by the serial units they hold.
            List<CollectingData> collectList = data.CollectingDataList.Where(p => p.IsOutBox == false).ToList();
            List<CollectingData> collectingList = data.CollectingDataList.Where(p => p.IsOutBox).ToList();

            List<string> outBoxNos = collectingList.Select(p => p.Sn).ToList();
            //查询外箱号下的所有PackingLabel
            EntityList<PackingLabel> packLabels = Query<PackingLabel>().Where(p => outBoxNos.Contains(p.PackageNo)).ToList();
            var packLabelDict = packLabels.GroupBy(p => p.PackageNo).ToDictionary(p => p.Key, s => s.ToList());
            //所有包装标签的序列号
            List<string> snList = packLabels.Select(p => p.No).ToList();
            EntityList<ShippingOrderSn> shippSns = snList.SplitContains(nos =>
            {
                // Only serials of international orders of this sales department that are neither
                // collected nor shipped are expanded. Labels without such a serial are skipped.
                return this.Query<ShippingOrderSn>().LeftJoin<ShippingOrder>((a, b) => a.ShippingOrderId == b.Id)
                .Where<ShippingOrder>((a, b) => nos.Contains(a.SN) && b.OrderType == OrderType.国际订单 && !a.IsCollect && b.SalesDepartment == "国际销售部"&&!a.IsShipment).ToList(new EagerLoadOptions().LoadWithViewProperty());
            });

            // If a serial appears more than once, only its first row is used.
            var shippSnDict = shippSns.GroupBy(p => p.SN).ToDictionary(p => p.Key, s => s.FirstOrDefault());
            List<PackingLabel> lablelPackingList;
            ShippingOrderSn orderSn;
            foreach (var collect in collectingList)
            {
                if (packLabelDict.TryGetValue(collect.Sn, out lablelPackingList))
                {
                    foreach (var item in lablelPackingList)
                    {
                        if (shippSnDict.TryGetValue(item.No, out orderSn))
                        {
                            collectList.Add(new CollectingData()
                            {
                                Id = orderSn.Id,
                                IsFromOutBox = true,
                                ItemId = orderSn.ItemId,
                                ItemCode = orderSn.ItemCode,
                                ItemName = orderSn.ItemName,
                                Qty = orderSn.Qty,
                                Sn = orderSn.SN,
                                PackageNo = item.PackageNo,
                                PackingTypeId = item.PackingTypeId,
                                ItemPackageRuleId = item.ItemPackageRuleId,
                                UnitCode = orderSn.UnitCode,
                                ShippingOrderId = orderSn.ShippingOrderId
                            });
                        }
                    }
                }
            }
            data.CollectingDataList = collectList;
            return data;
        }
        #endregion
        public virtual void DeletePackingRequireDetails(List<double> dtlIds)
        {
            if (dtlIds.Count() <= 0)
                throw new ValidationException("未选择删除明细!".L10N());
            EntityList<PackingRequireDetail> dtls = dtlIds.SplitContains(ids =>
             {
                 return this.Query<PackingRequireDetail>().Where(p => ids.Contains(p.Id)).ToList(new EagerLoadOptions().LoadWithViewProperty());
             });
            if (dtls.Any(p => p.PackingState != PackingState.创建))
                throw new ValidationException("单据状态不为创建，不能删除需求明细!".L10N());
            EntityList<RequireDetailItem> items = dtlIds.SplitContains(ids =>
            {
                return this.Query<RequireDetailItem>().Where(p => ids.Contains(p.PackingRequireDetailId)).ToList(new EagerLoadOptions().LoadWithViewProperty());
            });

            // Quantities are summed per item and BOM version, so each tail box gets one
            // adjustment. Two items with Qty 5 and 3 of the same pair give one entry of 8.
            var itemDict = items.GroupBy(p => new { p.ItemId, p.BomNumber }).ToDictionary(p => p.Key, s => s.Sum(q => q.Qty));

            // All selected details are taken to belong to the bill of the first one. Totals are
            // adjusted on that bill only.
            PackingRequireBill packBill = RF.GetById<PackingRequireBill>(dtls[0].PackingRequireBillId);

            // Bill totals drop by the deleted details. PackingNum 10 minus BoxQty 3 and 2 leaves
            // 7. A null bill value stays null.
            decimal? packNum = packBill.PackingNum - dtls.Sum(p => p.BoxQty);
            decimal? boomWeight = packBill.BubbleWeight - dtls.Sum(p => p.FullBubbleWeight);
            decimal? weight = packBill.Weight - dtls.Sum(p => p.Weight);

            var tailBoxs = this.Query<TailBox>().Where(p => p.InterPackingPlanNo == packBill.InterPackingPlanNo).ToList(new EagerLoadOptions().LoadWithViewProperty());
            var interPackinPlans = this.Query<InterPackingPlan>().Where(p => p.No == packBill.InterPackingPlanNo).ToList(new EagerLoadOptions().LoadWithViewProperty());
            string tailBoxNo = string.Empty;//提箱号

            //获取提箱单号
            if (tailBoxs.Count() > 0)
            {
                // An existing tail box number for the plan is reused, so new tail box rows share
                // it. A new number is generated only when the plan has none.
                tailBoxNo = tailBoxs[0].No;
            }
            else
            {
                tailBoxNo = this.Resolve<TailBoxController>().GetTailBoxNo();
            }
            //重算行号
            EntityList<PackingRequireDetail> allDtls = this.Query<PackingRequireDetail>().Where(p => p.PackingRequireBillId == packBill.Id).ToList()
                .Where(p => !dtlIds.Contains(p.Id)).OrderBy(x => x.StartAt).AsEntityList();

            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                DB.Update<PackingRequireBill>().Set(p => p.PackingNum, packNum).Set(p => p.BubbleWeight, boomWeight).Set(p => p.Weight, weight)
               .Where(p => p.Id == packBill.Id).Execute();



                EntityList<TailBox> saveTailBoxs = new EntityList<TailBox>();
                //更新装箱提箱数量
                foreach (var kvp in itemDict)
                {
                    InterPackingPlan interPackingPlan;
                    TailBox tailBox = tailBoxs.FirstOrDefault(p => p.ItemId == kvp.Key.ItemId && p.BomNumber == kvp.Key.BomNumber);
                    if (tailBox != null)
                    {
                        // The freed quantity returns to the tail box. With Qty 20, PackQty 15,
                        // NotPackQty 5 and 8 freed, the result is 28, 7 and 13.
                        tailBox.Qty += kvp.Value;
                        tailBox.PackQty -= kvp.Value;
                        tailBox.NotPackQty += kvp.Value;
                    }
                    else
                    {
                        //国际装箱计划
                        interPackingPlan = interPackinPlans.FirstOrDefault(p => p.ItemId == kvp.Key.ItemId && p.BomNumber == kvp.Key.BomNumber);
                        if (interPackingPlan == null)
                        {
                            var item = RF.GetById<Items.Item>(kvp.Key.ItemId);
                            // Throwing here skips scope.Complete(), after the bill totals above
                            // were already updated inside the scope.
                            throw new ValidationException("不存在物料[{0}]+BOM版本[{1}]的国际装箱计划，请检查!".L10nFormat(item.Code, kvp.Key.BomNumber));
                        }

                        // A new tail box starts with the whole freed quantity as Qty, FullQty and
                        // NotPackQty.
                        tailBox = new TailBox()
                        {
                            No = tailBoxNo,
                            Qty = kvp.Value,
                            FullQty = kvp.Value,
                            NotPackQty = kvp.Value,
                            InterPackingPlanNo = packBill.InterPackingPlanNo,
                            InterPackingPlanId = interPackingPlan.Id,
                            PackingRequireBillId = packBill.Id,
                            ItemId = interPackingPlan.ItemId,
                            CustomerId = interPackingPlan.CustomerId,
                            BomNumber = interPackingPlan.BomNumber,
                            ProductType = interPackingPlan.ProductType
                        };
                    }
                    saveTailBoxs.Add(tailBox);
                }
                items.ForEach(e => e.PersistenceStatus = Domain.PersistenceStatus.Deleted);
                dtls.ForEach(e => e.PersistenceStatus = Domain.PersistenceStatus.Deleted);

                // Items are deleted before the details they reference through
                // PackingRequireDetailId.
                RepositoryFactory.Save(items);
                RepositoryFactory.Save(dtls);
                RepositoryFactory.Save(saveTailBoxs);
                // Renumbering runs inside the same scope as the deletes.
                ResetPackingRequireDetailIndex(allDtls);

                scope.Complete();
            }
        }

        public virtual void DeleteRequireDetailItems(List<double> dtlIds)
        {
            if (dtlIds.Count() <= 0)
                throw new ValidationException("未选择删除明细!".L10N());
            EntityList<RequireDetailItem> items = dtlIds.SplitContains(ids =>
            {
                return this.Query<RequireDetailItem>().Where(p => ids.Contains(p.Id)).ToList(new EagerLoadOptions().LoadWithViewProperty());
            }); 
            if (items.Any(p => p.PackingState!=PackingState.创建))
                throw new ValidationException("单据状态不为创建，不能删除需求明细!".L10N());

            var itemDict = items.GroupBy(p => new { p.ItemId, p.BomNumber }).ToDictionary(p => p.Key, s => s.Sum(q => q.Qty));
            // All items are taken to belong to the detail of the first item and that detail's
            // bill.
            PackingRequireDetail dtl = items[0].PackingRequireDetail;
            PackingRequireBill packBill =RF.GetById<PackingRequireBill>(dtl.PackingRequireBillId);

            decimal? weight = packBill.Weight - items.Sum(p => p.Weight);
            // The detail keeps its boxes, so only weights change here, not PackingNum. For a
            // detail of 50 and removed items of 12 and 8, the new weight is 30.
            decimal newWeight = dtl.Weight - items.Sum(p => p.Weight);

            var tailBoxs = this.Query<TailBox>().Where(p => p.InterPackingPlanNo == packBill.InterPackingPlanNo).ToList(new EagerLoadOptions().LoadWithViewProperty());


            double interPackingPlanId = 0;
            string tailBoxNo = string.Empty;//提箱号

            //获取提箱单号
            if (tailBoxs.Count() > 0)
            {
                interPackingPlanId = tailBoxs[0].InterPackingPlanId.GetValueOrDefault();
                tailBoxNo = tailBoxs[0].No;
            }
            else
            {
                interPackingPlanId = this.Query<InterPackingPlan>().Where(p => p.No == packBill.InterPackingPlanNo).FirstOrDefault().Id;
                tailBoxNo = this.Resolve<TailBoxController>().GetTailBoxNo();
            }


            var interPlan = this.Query<InterPackingPlan>().Where(p => p.Id == interPackingPlanId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());

            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                DB.Update<PackingRequireBill>().Set(p => p.Weight, weight)
               .Where(p => p.Id == packBill.Id).Execute();

                DB.Update<PackingRequireDetail>().Set(p => p.Weight, newWeight).Where(p => p.Id == dtl.Id).Execute();

                EntityList<TailBox> saveTailBoxs = new EntityList<TailBox>();
                //更新装箱提箱数量
                foreach (var kvp in itemDict)
                {
                    TailBox tailBox = tailBoxs.FirstOrDefault(p => p.ItemId == kvp.Key.ItemId && p.BomNumber == kvp.Key.BomNumber);
                    if (tailBox != null)
                    {
                        tailBox.Qty += kvp.Value;
                        tailBox.PackQty -= kvp.Value;
                        tailBox.NotPackQty += kvp.Value;
                    }
                    else
                    {
                        tailBox = new TailBox()
                        {
                            No = tailBoxNo,
                            Qty = kvp.Value,
                            FullQty = kvp.Value,
                            NotPackQty = kvp.Value,
                            InterPackingPlanNo = packBill.InterPackingPlanNo,
                            InterPackingPlanId = interPackingPlanId,
                            PackingRequireBillId = packBill.Id,
                            ItemId = kvp.Key.ItemId,
                            CustomerId = packBill.CustomerId,
                            BomNumber = kvp.Key.BomNumber,
                            ProductType = interPlan?.ProductType
                        };

                    }
                    saveTailBoxs.Add(tailBox);
                }

                items.ForEach(e => e.PersistenceStatus = Domain.PersistenceStatus.Deleted);
                RepositoryFactory.Save(items);
                RepositoryFactory.Save(saveTailBoxs);

                scope.Complete();
            }
        }

        public virtual void ResetPackingRequireDetailIndex(EntityList<PackingRequireDetail> dtls)
        {
            int startIndex = 1;
            foreach (PackingRequireDetail dtl in dtls)
            {
                dtl.StartAt = startIndex;
                // Boxes are numbered consecutively from 1 in list order, each detail covering
                // BoxQty boxes. For BoxQty 3, 1 and 2 this gives "1-3", "4" and "5-6". A BoxQty of
                // 0 gives an EndAt one below StartAt and does not advance the counter.
                dtl.EndAt = dtl.StartAt + dtl.BoxQty - 1;
                if (dtl.BoxQty == 1)
                    dtl.BoxDefinition = dtl.StartAt.ToString();
                else
                    dtl.BoxDefinition = dtl.StartAt.ToString() + "-" + dtl.EndAt.ToString();
                startIndex += dtl.BoxQty;
            }
            RepositoryFactory.Save(dtls);
        }
    }
}
