/*
 * Handles tail-box orders (TailBox): it searches them by criteria, issues their numbers from a
 * configured number rule, loads or deletes them in bulk, and moves their quantities into carton
 * packing requirements. A tail box's quantity can enter a requirement bill by either of two
 * routes. NewAddCartonToRequireBill creates new box details and splits each selected line evenly
 * across them, creating the bill if none is linked yet. AddRequireCommand spreads the quantities
 * over existing requirement details and merges them into matching item rows. Both routes move Qty
 * into PackQty, reset Qty to the remaining NotPackQty, and save everything inside a "WMS"
 * transaction.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Shipment.InterPackingPlans;
using CYVIVO.WMS.Shipment.PackingRequireBills;
using CYVIVO.WMS.Shipment.ShippingBoxs;
using CYVIVO.WMS.Shipment.TailBoxs.Configs;
using CYVIVO.WMS.Shipment.TailBoxs.ViewModels;
namespace CYVIVO.WMS.Shipment.TailBoxs
{ 

    public class TailBoxController : DomainController
    {
        #region 查询

        /// <summary>
        ///根据查询条件获取尾箱处理单列表
        /// </summary>
        /// <param name="criteria">查询条件</param>
        /// <returns></returns>
        public virtual EntityList<TailBox> GetTailBoxForCriter(TailBoxCriteria criteria)
        {
            // Filters are appended one at a time, each only when its criterion is filled in, and
            // the text filters use Contains, so they match substrings rather than whole values.
            var queryer = this.Query<TailBox>().As("A0");
            if (!string.IsNullOrEmpty(criteria.No))
            {
                queryer.Where(p => p.No.Contains(criteria.No));
            }
            if (!string.IsNullOrEmpty(criteria.InterPackingPlanNo))
            {
                queryer.Where(p => p.InterPackingPlanNo.Contains(criteria.InterPackingPlanNo));
            }
            if (!string.IsNullOrEmpty(criteria.PackingRequireBillNo))
            {
                // This filters through the linked requirement bill's number, not through a column
                // on the tail box itself.
                queryer.Where(p => p.PackingRequireBill.No.Contains(criteria.PackingRequireBillNo));
            }
            if (!string.IsNullOrEmpty(criteria.CustomerCode))
            {
                // Customer and item filters follow InterPackingPlan, then ShippingNoticePlan, to
                // reach the customer and item records.
                queryer.Where(p => p.InterPackingPlan.ShippingNoticePlan.Customer.Code.Contains(criteria.CustomerCode));
            }
            if (!string.IsNullOrEmpty(criteria.CustomerName))
            {
                queryer.Where(p => p.InterPackingPlan.ShippingNoticePlan.Customer.Name.Contains(criteria.CustomerName));
            }
            if (!string.IsNullOrEmpty(criteria.ItemCode))
            {
                queryer.Where(p => p.InterPackingPlan.ShippingNoticePlan.Item.Code.Contains(criteria.ItemCode));
            }
            if (!string.IsNullOrEmpty(criteria.ItemName))
            {
                queryer.Where(p => p.InterPackingPlan.ShippingNoticePlan.Item.Name.Contains(criteria.ItemName));
            }
            if (!string.IsNullOrEmpty(criteria.SpecificationModel))
            {
                queryer.Where(p => p.InterPackingPlan.ShippingNoticePlan.Item.SpecificationModel.Contains(criteria.SpecificationModel));
            }
            // Keeps only tail boxes that still have quantity left to pack.
            if (criteria.HasNotPackQty)
            {
                queryer.Where(p => p.NotPackQty > 0);
            }
            // A null or non-positive creator id applies no creator filter.
            if (criteria.CreateById != null && criteria.CreateById > 0) queryer.Where(p => p.CreateBy == criteria.CreateById.Value);
            // Both date bounds are inclusive, and either bound can be left out to get an
            // open-ended range.
            if (criteria.CreateDate.BeginValue.HasValue)
                queryer.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
            if (criteria.CreateDate.EndValue.HasValue)
                queryer.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);
            // View properties are eager-loaded, the query is sorted by the caller's order list,
            // and then one page is returned according to PagingInfo.
            var eagerLoad = new EagerLoadOptions();
            eagerLoad.LoadWithViewProperty();
            queryer.OrderBy(criteria.OrderInfoList);
            return queryer.ToList(criteria.PagingInfo, eagerLoad);
        }

        #endregion

        #region 单号


        /// <summary>
        /// 生成一个新的尾箱处理单号
        /// </summary>
        /// <returns>返回一个单号</returns>
        public virtual string GetTailBoxNo()
        {
            // Fails with a validation error when the tail-box number config or its rule is
            // missing.
            var config = CYVIVO.Common.Configs.ConfigService.GetConfig<TailBoxNoConfigValue>(new TailBoxNoConfig(), typeof(TailBox));
            if (config == null || config.PackingNoRule == null) throw new ValidationException("未找到尾箱处理单号生成规则,请检查规则配置".L10N());

            // Asks the number rule for a segment of size 1 and returns its first entry.
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.PackingNoRuleId.Value, 1).FirstOrDefault();
        }


        /// <summary>
        /// 生成多个新的尾箱处理单号
        /// </summary>
        /// <param name="number">单号数量</param>
        /// <returns>返回单号列表</returns>
        public virtual List<string> GetTailBoxNos(int number)
        {
            var config = CYVIVO.Common.Configs.ConfigService.GetConfig<TailBoxNoConfigValue>(new TailBoxNoConfig(), typeof(TailBox));
            if (config == null || config.PackingNoRule == null) throw new ValidationException("未找到尾箱处理单号生成规则,请检查规则配置".L10N());

            // Same rule lookup as GetTailBoxNo, but asks for `number` numbers and returns all of
            // them.
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.PackingNoRuleId.Value, number).ToList();
        }

        #endregion

        #region 删除

        /// <summary>
        /// 批量获取尾箱处理单
        /// </summary>
        /// <param name="ids">尾箱处理单id列表</param>
        public virtual EntityList<TailBox> GetTailBoxes(List<double> ids)
        {
            // The callback gets a sub-list named `id` from SplitContains and loads the tail boxes
            // whose Id is in that sub-list, with view properties eager-loaded.
            var entityList = ids.SplitContains(id =>
            {
                return this.Query<TailBox>().Where(p => id.Contains(p.Id)).ToList(eagerLoad: new EagerLoadOptions().LoadWithViewProperty());
            });
            return entityList;
        }

        /// <summary>
        /// 根据国际装箱计划单号删除尾箱处理单
        /// </summary>
        /// <param name="nos">国际装箱计划单号</param>
        public virtual void DeleteTailBox(List<string> nos)
        {
            // Every tail box whose InterPackingPlanNo is in `nos` is marked Deleted and saved in
            // one call. If nothing matches, nothing is removed.
            var boxList = nos.SplitContains(noList => this.Query<TailBox>().Where(p => noList.Contains(p.InterPackingPlanNo)).ToList());
            foreach (var tailBox in boxList)
            {
                tailBox.PersistenceStatus = PersistenceStatus.Deleted;
            }
            RepositoryFactory.Save(boxList);
        }

        #endregion

        #region 转入纸箱装箱-新增

        /// <summary>
        /// 尾箱处理单明细勾选-新增纸箱装箱需求
        /// </summary>
        /// <param name="model">新增纸箱视图对象</param>
        public virtual void NewAddCartonToRequireBill(SelectCartonPackSpecViewModel model)
        {
            // The chosen carton spec must exist, because its BubbleWeight is copied into every new
            // box.
            var cartonPackSpecification = Query<CartonPackSpecification>().Where(p => p.Id == model.CartonPackSpecificationId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (cartonPackSpecification == null) throw new ValidationException("请选择纸箱装箱规格".L10N());
            // Ids arrive as a comma-separated string, and double.Parse throws on any part that is
            // not numeric.
            var ids = model.Ids.Split(',').Select(x => double.Parse(x)).ToList();
            var tailBoxList = GetTailBoxes(ids);
            // Lines with Qty 0 or less are dropped before any of the checks below.
            tailBoxList = tailBoxList.Where(p => p.Qty > 0).AsEntityList();
            if (tailBoxList.Count() <= 0) throw new ValidationException("至少勾选一个尾箱装箱数量大于0的【尾箱处理单】明细才能执行【新增纸箱装箱】".L10N());

            // All remaining lines must share one tail-box number, so lines from different orders
            // are never merged into one carton request.
            if (tailBoxList.GroupBy(p => p.No).Count() > 1) throw new ValidationException("必须勾选同一个【尾箱处理单】的明细才能执行【新增纸箱装箱】，不允许合并".L10N());

            // Each line must split evenly across the boxes. For example, Qty 12 with BoxQty 3
            // gives 4 per box, while Qty 10 with BoxQty 3 is rejected.
            if (tailBoxList.Any(p => p.Qty % model.BoxQty != 0)) throw new ValidationException("装箱数量无法被箱数整除！".L10N());
            // The bill comes from the first line. If no bill is linked, a new one is built in
            // memory and flagged so the interpack plan gets linked to it when saving.
            var packingRequireBill = tailBoxList[0].PackingRequireBill;
            var isCreateRequireBill = false;
            if (packingRequireBill == null)
            {
                packingRequireBill = this.TailBoxCreatePackingRequireBill(tailBoxList[0]);
                isCreateRequireBill = true;
            }
            int sum = 0;
            // Box numbering continues after the highest existing EndAt. If the highest is 5 and
            // BoxQty is 3, the new boxes are 6, 7 and 8.
            if (packingRequireBill.DetailList.Count > 0) sum = packingRequireBill.DetailList.Max(p => p.EndAt);
            var itemIdDistinct = tailBoxList.Select(t => t.ItemId).Distinct();
            var itemList = AppRuntime.Service.Resolve<ItemController>().GetItemList(itemIdDistinct.ToList());
            // Each pass creates one box detail with BoxQty 1 and adds one item row per selected
            // line.
            for (int i = 0; i < model.BoxQty; i++)
            {
                sum++;
                var requireDtl = new PackingRequireDetail
                {
                    BoxDefinition = sum.ToString(),
                    BoxQty = 1,
                    StartAt = sum,
                    EndAt = sum,
                    CartonPackSpecificationId = model.CartonPackSpecificationId,
                    FullBubbleWeight = cartonPackSpecification.BubbleWeight.GetValueOrDefault()
                };
                foreach (var tailBox in tailBoxList)
                {
                    // This is the per-box share. Because of the divisibility check, Qty 12 over 3
                    // boxes gives exactly 4.
                    var qty = tailBox.Qty / model.BoxQty;
                    var requireDetailItem = new RequireDetailItem
                    {
                        ItemId = tailBox.ItemId,
                        Qty = qty,
                        BoxQty = qty,
                        BomNumber = tailBox.BomNumber,
                        Weight = qty * tailBox.ItemWeight.GetValueOrDefault(),
                        BoxWeight = qty * tailBox.ItemWeight.GetValueOrDefault()
                    };
                    // First throws if GetItemList did not return an item for this ItemId.
                    var item = itemList.First(t => t.Id == requireDetailItem.ItemId);
                    // When the item's FEvtatroSfhd flag is true, BatteryQty is set to the box
                    // quantity truncated to int.
                    if (item.FEvtatroSfhd.HasValue && item.FEvtatroSfhd.Value)
                        requireDetailItem.BatteryQty = (int)requireDetailItem.BoxQty;
                    requireDtl.DetailList.Add(requireDetailItem);

                    // Across all boxes, NotPackQty falls and PackQty rises by the line's full Qty,
                    // e.g. 3 boxes of 4 move 12.
                    tailBox.NotPackQty -= qty;
                    tailBox.PackQty += qty;
                }
                requireDtl.Weight = requireDtl.DetailList.Sum(p => p.Weight);
                packingRequireBill.DetailList.Add(requireDtl);
            }
            // Qty is reset to whatever is still unpacked, and every line is pointed at the bill.
            // This works for a new bill because its Id was generated before saving.
            tailBoxList.ForEach(tailBox =>
            {
                tailBox.Qty = tailBox.NotPackQty;
                tailBox.PackingRequireBillId = packingRequireBill.Id;
            });
            // Totals are recomputed over all details, including any that existed before this call.
            packingRequireBill.PackingNum = packingRequireBill.DetailList.Sum(p => p.BoxQty);
            packingRequireBill.Weight = packingRequireBill.DetailList.Sum(p => p.Weight);
            packingRequireBill.BubbleWeight = packingRequireBill.DetailList.Sum(p => p.FullBubbleWeight);
            // The bill, the tail boxes and the plan link are saved together. If an exception
            // occurs before Complete, nothing is committed.
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                RepositoryFactory.Save(packingRequireBill);
                RepositoryFactory.Save(tailBoxList);
                if (isCreateRequireBill)
                {
                    var planNo = tailBoxList[0].InterPackingPlanNo;
                    // Only a newly created bill is written back to the interpack plan with the
                    // same number.
                    DB.Update<InterPackingPlan>().Set(p => p.PackingRequireBillId, packingRequireBill.Id).Where(p => p.No == planNo).Execute();
                }
                tran.Complete();
            }
        }

        /// <summary>
        /// 尾箱处理单创建装箱需求单
        /// </summary>
        /// <param name="tailBox">尾箱处理单</param>
        /// <returns>装箱需求单</returns>
        public virtual PackingRequireBill TailBoxCreatePackingRequireBill(TailBox tailBox)
        {
            // Builds an unsaved bill from the tail box's plan number and customer. The customer
            // defaults to 0 when the tail box has none, and the bill gets a fresh number from
            // PackingRequireBillController.
            var packingRequireBillCtr = AppRuntime.Service.Resolve<PackingRequireBillController>();
            var packingRequireBill = new PackingRequireBill
            {
                No = packingRequireBillCtr.GetPackingRequireBillNo(),
                InterPackingPlanNo = tailBox.InterPackingPlanNo,
                SourceCode = "装箱计划",
                PackingState = PackingState.Create,
                UploadState = YesNo.No,
                CustomerId = tailBox.CustomerId.GetValueOrDefault()
            };
            // The Id is generated now because callers assign it to tail boxes before the bill is
            // saved.
            packingRequireBill.GenerateId();

            return packingRequireBill;
        }

        #endregion


        #region 新增纸箱装箱

        /// <summary>
        /// 尾箱处理单勾选新增纸箱装箱需求
        /// </summary>
        /// <param name="data">尾箱处理单ID及装箱需求明细ID</param>
        public virtual void AddRequireCommand(AddRequireData data)
        {
            // Each tail box Qty must divide evenly by the number of target details, since every
            // detail receives an equal share.
            var tailBoxes = this.GetTailBoxes(data.IdList);
            if (tailBoxes.Any(p => p.Qty % data.DetailId.Count() != decimal.Zero)) throw new ValidationException("装箱数量无法被箱数整除！".L10N());

            var requireDtls = this.Query<PackingRequireDetail>().Where(p => data.DetailId.Contains(p.Id)).ToList();

            // The bill is taken from the first detail, so an empty detail result throws here.
            var bill = this.Query<PackingRequireBill>().Where(p => p.Id == requireDtls[0].PackingRequireBillId).FirstOrDefault();

            var itemIds = tailBoxes.Select(t => t.ItemId).Distinct();
            var itemList = AppRuntime.Service.Resolve<ItemController>().GetItemList(itemIds.ToList());

            foreach (var tailBox in tailBoxes)
            {
                // For example, Qty 12 with 2 target details puts 6 into each detail.
                var qty = tailBox.Qty / data.DetailId.Count();
                foreach (var requireDtl in requireDtls)
                {
                    // An existing row with the same item and BOM number absorbs the share instead
                    // of a second row being added.
                    var requireDetailItem = requireDtl.DetailList.FirstOrDefault(p => p.ItemId == tailBox.ItemId && p.BomNumber == tailBox.BomNumber);

                    if (requireDetailItem == null)
                    {
                        // Per-box figures divide by the detail's BoxQty. For example, qty 6 into a
                        // detail of 2 boxes gives BoxQty 3, and BoxWeight is half of Weight.
                        requireDetailItem = new RequireDetailItem
                        {
                            ItemId = tailBox.ItemId,
                            Qty = qty,
                            BoxQty = qty / requireDtl.BoxQty,
                            BomNumber = tailBox.BomNumber,
                            Weight = qty * tailBox.ItemWeight.GetValueOrDefault(),
                            BoxWeight = qty * tailBox.ItemWeight.GetValueOrDefault() / requireDtl.BoxQty
                        };
                        requireDtl.DetailList.Add(requireDetailItem);
                    }
                    else
                    {
                        // The added share accumulates, and the per-box quantity and weights are
                        // recomputed from the new total.
                        requireDetailItem.Qty += qty;
                        requireDetailItem.BoxQty = requireDetailItem.Qty / requireDtl.BoxQty;
                        requireDetailItem.Weight = requireDetailItem.Qty * tailBox.ItemWeight.GetValueOrDefault();
                        requireDetailItem.BoxWeight = requireDetailItem.Qty * tailBox.ItemWeight.GetValueOrDefault() / requireDtl.BoxQty;
                    }

                    var item = itemList.First(t => t.Id == requireDetailItem.ItemId);
                    if (item.FEvtatroSfhd.HasValue && item.FEvtatroSfhd.Value)
                        requireDetailItem.BatteryQty = (int)requireDetailItem.BoxQty;

                    // The bill weight is adjusted by the change in this detail's weight. If the
                    // detail goes from 10 to 16, the difference is -6, and subtracting it adds 6
                    // to the bill.
                    var beforeWeight = requireDtl.Weight;
                    //装箱需求明细重量=SUM(装箱需求明细物料)
                    requireDtl.Weight = requireDtl.DetailList.Sum(p => p.Weight);
                    var weight = beforeWeight - requireDtl.Weight;
                    //装箱需求总重量=原装箱需求总重量-(原装箱需求明细重量-重新汇总的装箱需求明细重量)
                    bill.Weight -= weight;
                }
                // The whole Qty is treated as packed, and Qty then becomes the remaining
                // NotPackQty.
                tailBox.NotPackQty -= tailBox.Qty;
                tailBox.PackQty += tailBox.Qty;
                tailBox.Qty = tailBox.NotPackQty;
            }

            // The bill, the details and the tail boxes are saved, and box states are synced, all
            // in one transaction.
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                RepositoryFactory.Save(bill);
                RepositoryFactory.Save(requireDtls);
                RepositoryFactory.Save(tailBoxes);

                //更新箱状态
                requireDtls.ForEach(e =>
                {
                    // Box state is synced only for details that already have a box row in the
                    // bill's BoxDetailList.
                    var packingRequireBoxDetail = bill.BoxDetailList.Where(p => p.PackingRequireDetailId == e.Id).FirstOrDefault();
                    if (packingRequireBoxDetail != null)
                    {
                        //根据状态同步箱状态 
                        AppRuntime.Service.Resolve<PackingRequireBillController>().UpdateRequireItemsBoxState(e.DetailList, packingRequireBoxDetail.Id);
                    }
                });
                tran.Complete();
            }
        }

        #endregion


    }
}
