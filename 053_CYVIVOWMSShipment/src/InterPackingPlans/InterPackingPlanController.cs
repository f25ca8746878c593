/*
 * Manages international packing plan rows that share a plan number (No). It numbers, creates,
 * edits, audits, cancels and deletes them, and turns them into a packing requirement bill with one
 * detail per full carton plus tail boxes for any remainder. Save, delete and forced completion
 * pass a per-shipping-notice-plan quantity delta dictionary to UpdateShippingNoticePlanQty. Audit,
 * cancel, bill and tail box commands first widen the selection to every row with the same No, so
 * they act on a whole plan number. Rows move from Create to Audit to Generate, and
 * CreateOtherBills is the shared bill builder. Several multi-table changes run in a "WMS"
 * transaction scope that is completed only after all their saves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Transactions;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.Shipment;
using CYVIVO.EventMessages.WMS.Shipment.Data;
using CYVIVO.ShipPlan.DeliveryPlans;
using CYVIVO.ShipPlan.ShippingNoticePlans;
using CYVIVO.Warehouses;
using CYVIVO.WMS;
using CYVIVO.WMS.Shipment.BoxPackingRules;
using CYVIVO.WMS.Shipment.InterPackingPlans.Configs;
using CYVIVO.WMS.Shipment.ItemPackingSpecs;
using CYVIVO.WMS.Shipment.PackingRequireBills;
using CYVIVO.WMS.Shipment.TailBoxs;

namespace CYVIVO.WMS.Shipment.InterPackingPlans
{
    /// <summary>
    /// Domain controller implementing IInterPackingPlan. It declares no fields, so all state it
    /// works on comes from rows it queries and saves.
    /// </summary>
    public class InterPackingPlanController : DomainController, IInterPackingPlan
    {
        /// <summary>
        /// Reads the numbering config registered for InterPackingPlan and asks NumberRuleController
        /// for a segment of one number. It returns the segment's first element, or null if the
        /// segment is empty, and throws a validation error when the config or its rule is missing.
        /// </summary>
        public virtual string GetInterPackingPlanNo()
        {
            InterPackingPlanNoConfigValue configValue =
                ConfigService.GetConfig<InterPackingPlanNoConfigValue>(new InterPackingPlanNoConfig(),
                    typeof(InterPackingPlan));
            if (null == configValue || configValue.PackingNoRule == null)
                throw new ValidationException("未找到国际装箱计划单号生成规则,请检查规则配置".L10N());
            return (from p in AppRuntime.Service.Resolve<NumberRuleController>()
                    .GenerateSegment(configValue.PackingNoRuleId.Value, 1)
                select p).FirstOrDefault();
        }

        /// <summary>
        /// Same config lookup as GetInterPackingPlanNo, but the requested count is passed to a
        /// single GenerateSegment call. For example, number = 3 returns whatever that call yields
        /// for a count of 3, as a list.
        /// </summary>
        public virtual List<string> GetInterPackingPlanNos(int number)
        {
            InterPackingPlanNoConfigValue configValue =
                ConfigService.GetConfig<InterPackingPlanNoConfigValue>(new InterPackingPlanNoConfig(),
                    typeof(InterPackingPlan));
            if (null == configValue || configValue.PackingNoRule == null)
                throw new ValidationException("未找到国际装箱计划单号生成规则,请检查规则配置".L10N());
            return (from p in AppRuntime.Service.Resolve<NumberRuleController>()
                .GenerateSegment(configValue.PackingNoRuleId.Value, number)
                select p).ToList();
        }

        /// <summary>
        /// Loads rows by Id with view properties eager-loaded. The id list goes through
        /// SplitContains, whose callback runs one Contains query on the id sub-list it is given,
        /// and the results come back as one EntityList.
        /// </summary>
        public virtual EntityList<InterPackingPlan> GetInterPackingPlans(List<double> ids)
        {
            return ids.SplitContains(id =>
            {
                return this.Query<InterPackingPlan>().Where(p => id.Contains(p.Id)).ToList(null,
                    new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        /// <summary>
        /// Expands a selection to every row sharing a No with any selected row. For example, one
        /// row of plan A and one of plan B return all rows of A and B; ids that match nothing add
        /// no numbers.
        /// </summary>
        public virtual EntityList<InterPackingPlan> GetAllSameNoInterPackingPlans(List<double> ids)
        {
            var plans = GetInterPackingPlans(ids);
            var nos = plans.Select(p => p.No).Distinct().ToList();
            return GetInterPackingPlanByNos(nos);
        }

        /// <summary>
        /// Same SplitContains pattern as GetInterPackingPlans, filtered on No instead of Id.
        /// </summary>
        public virtual EntityList<InterPackingPlan> GetInterPackingPlanByNos(List<string> nos)
        {
            return nos.SplitContains(noList =>
            {
                return this.Query<InterPackingPlan>().Where(p => noList.Contains(p.No)).ToList(null,
                    new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        /// <summary>
        /// 按装箱计划单号获取同单号的全部计划行
        /// </summary>
        public virtual List<InterPackingPlan> GetListByNo(string no, EagerLoadOptions elo = null)
        {
            // Unlike the other loaders, this does no eager loading unless elo is passed, and it
            // returns a plain List copy.
            return this.Query<InterPackingPlan>().Where(p => p.No == no).ToList(null, elo).ToList();
        }

        /// <summary>
        /// Returns one row per distinct No among plans whose No contains keyword, or among all
        /// plans when keyword is null or empty. The whole matching set is loaded into memory and
        /// grouped, and the first row of each group is kept.
        /// </summary>
        public virtual EntityList<InterPackingPlan> GetSameNoFirstInterPackingPlans(PagingInfo pagingInfo,
            string keyword)
        {
            EntityList<InterPackingPlan> plans = new EntityList<InterPackingPlan>();
            var allPlans = this.Query<InterPackingPlan>()
                .WhereIf(!keyword.IsNullOrEmpty(), p => p.No.Contains(keyword)).ToList();
            Dictionary<string, InterPackingPlan> noSort = allPlans.GroupBy(p => p.No)
                .ToDictionary(p => p.Key, s => s.First());
            foreach (var planData in noSort)
            {
                plans.Add(planData.Value);
            }

            return plans;
        }

        public virtual void CreateInterPackingPlans(List<CreateInterPackingPlanData> datas)
        {
            // One number is drawn for the whole batch, so every row created here belongs to a
            // single plan number.
            var no = GetInterPackingPlanNo();
            EntityList<InterPackingPlan> savePlan = new EntityList<InterPackingPlan>();
            foreach (CreateInterPackingPlanData checkData in datas)
            {
                // Rows start directly in Audit; the CreateOtherBills call below then moves them to
                // Generate.
                InterPackingPlan plan = new InterPackingPlan()
                {
                    GenerateOrder = checkData.GenerateOrder,
                    No = no,
                    Qty = checkData.Qty,
                    ShippingNoticePlanId = checkData.ShippingNoticePlanId,
                    InterPackingPlanState = WMS.Shipment.InterPackingPlans.InterPackingPlanState.Audit,
                    CreateGuid = checkData.CreateGuid
                };
                savePlan.Add(plan);
            }

            // Rows must be saved first because CreateOtherBills reloads them by Id from the
            // database.
            RepositoryFactory.Save(savePlan);
            if (savePlan.Count() > 0)
            {
                // Distinct item ids from the input. Box rules are attached to the first saved row,
                // whose No every saved row shares.
                List<double> boxRuleIds =
                    datas.Select(p => p.ItemId)
                        .Distinct()
                        .ToList();
                CreateBoxPackingRules(savePlan[0], boxRuleIds);
                // Called with isByTail false and isValidateBox false, so full-carton details and
                // tail boxes are both built. A plan too small for one full carton does not make
                // creation fail.
                CreateOtherBills(savePlan, false, false);
            }
        }

        /// <summary>
        /// Creates one BoxPackingRule per ItemPackingSpec row found for the given items, copying
        /// the spec's full-carton quantity and carton spec under the plan's Id and No. Items with
        /// no spec get no rule, and CreateOtherBills then treats their whole quantity as tail.
        /// </summary>
        public virtual void CreateBoxPackingRules(InterPackingPlan plan, List<double> itemIds)
        {
            EntityList<ItemPackingSpec> itemPackingList = itemIds.SplitContains(ids =>
            {
                return this.Query<ItemPackingSpec>().Where(p => ids.Contains(p.ItemId)).ToList();
            });
            EntityList<BoxPackingRule> boxRules = new EntityList<BoxPackingRule>();
            foreach (ItemPackingSpec spec in itemPackingList)
            {
                BoxPackingRule boxRule = new BoxPackingRule()
                {
                    InterPackingPlanId = plan.Id,
                    InterPackingPlanNo = plan.No,
                    ItemId = spec.ItemId,
                    FullQty = spec.FullQty,
                    CartonPackSpecificationId = spec.CartonPackSpecificationId
                };
                boxRules.Add(boxRule);
            }

            RepositoryFactory.Save(boxRules);
        }

        /// <summary>
        /// Overwrites FullQty and carton spec on each listed ItemPackingSpec by Id, issuing one
        /// update statement per detail. No transaction scope is opened here.
        /// </summary>
        public virtual void UpdateItemPackingSpec(CreateShipmentPackingData data)
        {
            foreach (ItemPackingSpecData itemPackingSpec in data.Details)
            {
                DB.Update<ItemPackingSpec>()
                    .Set(p => p.FullQty, itemPackingSpec.FullQty)
                    .Set(p => p.CartonPackSpecificationId, itemPackingSpec.CartonPackSpecificationId)
                    .Where(p => p.Id == itemPackingSpec.Id).Execute();
            }
        }

        /// <summary>
        /// Builds the requirement bill and tail boxes for one set of plan rows. Rows are grouped by
        /// No, item, BOM and generate order, and each group's summed Qty is split by its
        /// BoxPackingRule into full cartons (one detail each) and a remainder that becomes a tail
        /// box. isByTail selects tail-only mode, which fails when nothing is left over;
        /// isValidateBox makes normal mode fail when no full carton results.
        /// </summary>
        public virtual void CreateOtherBills(EntityList<InterPackingPlan> savePlans, bool isByTail,
            bool isValidateBox)
        {
            List<double> planIds = savePlans.Select(p => p.Id).ToList();
            // Rows are reloaded with view properties, and the item, BOM, customer and product type
            // fields read below come from these reloaded rows. GenerateOrder is copied back from
            // the passed rows matched by ShippingNoticePlanId, so a reloaded row with no match
            // gets null.
            var allPlans = GetInterPackingPlans(planIds);
            allPlans.ForEach(e =>
            {
                e.GenerateOrder = savePlans.FirstOrDefault(p => p.ShippingNoticePlanId == e.ShippingNoticePlanId)
                    ?.GenerateOrder;
            });
            List<string> planNos = allPlans.Select(p => p.No).Distinct().ToList();
            // Rules are keyed by the string No + ItemId; for example No "P01" with ItemId 5 gives
            // "P015", and the loop rebuilds the same key for lookup. Two rules yielding the same
            // key make ToDictionary throw.
            Dictionary<string, BoxPackingRule> boxPackingRuleDic = this.Query<BoxPackingRule>()
                .Where(p => planNos.Contains(p.InterPackingPlanNo)).ToList(null,
                    new EagerLoadOptions().LoadWithViewProperty()).ToDictionary(p => p.InterPackingPlanNo + p.ItemId
                , p => p);
            //物料生成
            var itemPlanGroups =
                allPlans
                    .GroupBy(p => new { p.No, p.ItemId, p.ItemCode, p.BomNumber, p.GenerateOrder })
                    .ToDictionary(p => p.Key, s => s.ToList());
            EntityList<TailBox> tailBoxs = new EntityList<TailBox>();
            // A tail box number is drawn up front and shared by every tail box created in this
            // call.
            string tailNo = AppRuntime.Service.Resolve<TailBoxController>().GetTailBoxNo();
            PackingRequireBill requirBill = new PackingRequireBill();
            // Reuses the bill already linked to any reloaded row; otherwise a new bill is built in
            // memory.
            if (allPlans.Any(p => p.PackingRequireBillId > 0))
            {
                double? reqBillId = allPlans.Where(p => p.PackingRequireBillId > 0).FirstOrDefault()
                    .PackingRequireBillId;
                requirBill = this.Query<PackingRequireBill>().Where(p => p.Id == reqBillId).FirstOrDefault();
            }
            else
            {
                // The Id is generated before saving so tail boxes and plan rows can reference
                // requirBill.Id while the bill is still unsaved.
                requirBill.GenerateId();
                requirBill.No = AppRuntime.Service.Resolve<PackingRequireBillController>().GetPackingRequireBillNo();
                requirBill.InterPackingPlanNo = allPlans.First().No;
                requirBill.SourceCode = "装箱计划";
                requirBill.PackingState = PackingState.Create;
                requirBill.UploadState = YesNo.No;
                requirBill.CustomerId = allPlans.First().CustomerId;
            }

            // sn is the carton number running across all groups, so cartons are numbered 1, 2, 3
            // over the whole bill rather than per item. It starts at 1 even when an existing bill
            // was loaded.
            int sn = 1;
            // Groups with no GenerateOrder sort after all ordered ones, then by item code. For
            // example, with a highest GenerateOrder of 3, null groups sort as 4.
            int sortOrder = (allPlans.Max(p => p.GenerateOrder) ?? 0) + 1;
            foreach (var item in itemPlanGroups.OrderBy(item => item.Key.GenerateOrder == null ? sortOrder
                    : item.Key.GenerateOrder)
                .ThenBy(p => p.Key.ItemCode))
            {
                InterPackingPlan plan = item.Value.First();
                //生成箱单明细
                decimal qty = item.Value.Sum(p => p.Qty);
                int fullBoxNum = 0;
                decimal tail = qty;
                // plans holds the matching BoxPackingRule. It is dereferenced only inside the
                // carton loop, which runs only when a rule was found and qty reaches at least one
                // FullQty.
                if (boxPackingRuleDic.TryGetValue(item.Key.No + item.Key.ItemId, out var plans))
                {
                    fullBoxNum = (int)(qty / plans.FullQty);
                    tail = qty % plans.FullQty;
                }

                // Each full carton becomes its own detail with BoxQty 1 and StartAt = EndAt = sn,
                // holding one item line of FullQty. Weight is FullQty times the rule's item
                // weight, with a missing item weight counted as 0.
                for (int i = 0; i < fullBoxNum; i++)
                {
                    PackingRequireDetail detail = new PackingRequireDetail()
                    {
                        BoxDefinition = sn.ToString(),
                        BoxQty = 1,
                        StartAt = sn,
                        EndAt = sn,
                        CartonPackSpecificationId = plans.CartonPackSpecificationId,
                        FullBubbleWeight = plans.BubbleWeight ?? 0,
                        Weight = plans.FullQty * (plans.ItemWeight ?? 0)
                    };
                    RequireDetailItem detailItem = new RequireDetailItem()
                    {
                        ItemId = plans.ItemId,
                        Qty = plans.FullQty,
                        BoxQty = plans.FullQty,
                        BomNumber = item.Key.BomNumber,
                        Weight = plans.FullQty * (plans.ItemWeight ?? 0),
                        BoxWeight = plans.FullQty * (plans.ItemWeight ?? 0)
                    };
                    detail.DetailList.Add(detailItem);
                    requirBill.DetailList.Add(detail);
                    sn += 1;
                }

                // The remainder becomes one tail box per group. It is fully unpacked (PackQty 0,
                // NotPackQty = tail) and tied by Id to the group's first row and to requirBill.
                if (tail > 0)
                {
                    TailBox tailBox = new TailBox()
                    {
                        No = tailNo,
                        Qty = tail,
                        InterPackingPlanId = plan.Id,
                        InterPackingPlanNo = plan.No,
                        FullQty = tail,
                        PackQty = 0,
                        NotPackQty = tail,
                        PackingRequireBillId = requirBill.Id,
                        ItemId = plan.ItemId,
                        CustomerId = plan.CustomerId,
                        BomNumber = plan.BomNumber,
                        ProductType = plan.ProductType,
                    };
                    tailBoxs.Add(tailBox);
                }
            }

            // In normal mode, details set the bill totals and mark the passed rows as having a
            // bill. Tail boxes are saved only if no passed row is already flagged IsCreateTail, so
            // a row that has tail boxes gets no second set here.
            if (!isByTail)
            {
                if (isValidateBox && requirBill.DetailList.Count() <= 0)
                    throw new ValidationException("装箱数量不足以生成箱单，需要当尾数处理".L10N());
                if (requirBill.DetailList.Count() > 0)
                {
                    // PackingNum is the number of carton details; Weight and BubbleWeight sum the
                    // details' values.
                    requirBill.PackingNum = requirBill.DetailList.Count();
                    requirBill.Weight = requirBill.DetailList.Sum(p => p.Weight);
                    requirBill.BubbleWeight = requirBill.DetailList.Sum(p => p.FullBubbleWeight);
                    savePlans.ForEach(p =>
                    {
                        p.PackingRequireBillId = requirBill.Id;
                        p.IsCreateRequire = true;
                    });
                }

                if (tailBoxs.Count() > 0)
                {
                    if (!savePlans.Any(p => p.IsCreateTail))
                    {
                        RepositoryFactory.Save(tailBoxs);
                        savePlans.ForEach(p =>
                        {
                            p.TailBoxNo = tailNo;
                            p.IsCreateTail = true;
                        });
                    }
                }
            }
            else if (isByTail)
            {
                // Tail-only mode saves the tail boxes without checking IsCreateTail; CreateTailBox
                // checks that flag before calling. It throws when every group divided exactly into
                // full cartons.
                if (tailBoxs.Count() > 0)
                {
                    RepositoryFactory.Save(tailBoxs);
                    savePlans.ForEach(p =>
                    {
                        p.TailBoxNo = tailNo;
                        p.IsCreateTail = true;
                    });
                }
                else
                {
                    throw new ValidationException("不存在可生成尾箱的数据".L10N());
                }
            }

            // In both modes the passed rows move to Generate and are linked to requirBill. The
            // bill is then saved with the detail rows built above, even in tail-only mode, where
            // its totals are not recomputed.
            savePlans.ForEach(p =>
            {
                p.InterPackingPlanState = WMS.Shipment.InterPackingPlans.InterPackingPlanState.Generate;
                p.PackingRequireBillId = requirBill.Id;
            });
            RepositoryFactory.Save(requirBill);
            RepositoryFactory.Save(savePlans);
        }

        /// <summary>
        /// /验证当前国际装箱计划是否有被删除
        /// </summary>
        /// <param name="planIds"></param>
        /// <returns></returns>
        public bool ValidateInterPackingState(List<double> planIds)
        {
            // Deletes every row sharing a No with the given ids, returns their quantities to the
            // shipping notice plans, and deletes the linked requirement bills and tail boxes, all
            // in one transaction. Any row in a state numbered above Audit blocks it. It returns
            // false on every path that does not throw.
            var allPlans = GetAllSameNoInterPackingPlans(planIds);
            // Compares enum integer values, so only states numbered at or below Audit pass.
            if (allPlans.Any(p => (int)p.InterPackingPlanState >
                                  (int)WMS.Shipment.InterPackingPlans.InterPackingPlanState.Audit))
                throw new ValidationException("存在状态不为【创建/审核】的国际装箱计划单，不允许强制完成!".L10N());
            var rt = false;
            //国际装箱计划反写 分批发货通知计划 已建箱单
            //强制完成不存在修改国际装箱计划单，所以直接去取相同单号的国际装箱计划，暂时不用从数据库重新取数据
            Dictionary<double, decimal> shipPlanChangeQtyDic = new Dictionary<double, decimal>();
            using (SingleTransactionScope transaction = DbAccesserFactory.TransactionScope("WMS"))
            {
                allPlans.ForEach(p =>
                {
                    if (shipPlanChangeQtyDic.TryGetValue(p.ShippingNoticePlanId, out var qty))
                    {
                        shipPlanChangeQtyDic[p.ShippingNoticePlanId] = qty - p.Qty;
                    }
                    else
                    {
                        shipPlanChangeQtyDic.Add(p.ShippingNoticePlanId, -p.Qty);
                    }

                    //删除国际装箱计划
                    p.PersistenceStatus = PersistenceStatus.Deleted;
                });
                // Rows marked Deleted are removed by this Save. The notice plan update runs in the
                // same scope, so a failed CanBuildQty check throws before transaction.Complete is
                // reached.
                RepositoryFactory.Save(allPlans);
                UpdateShippingNoticePlanQty(shipPlanChangeQtyDic);
                //删除国际装箱单
                var deleteRequireBillIds = allPlans.Where(p => p.PackingRequireBillId.HasValue)
                    .Select(p => p.PackingRequireBillId.Value)
                    .Distinct().ToList();
                // Bills are deleted for each distinct bill id on the removed rows, and tail boxes
                // by plan number.
                AppRuntime.Service.Resolve<PackingRequireBillController>().DeletePackingRequireBill(
                    deleteRequireBillIds);
                //删除尾箱
                var nos = allPlans.Select(p => p.No).Distinct().ToList();
                AppRuntime.Service.Resolve<TailBoxController>().DeleteTailBox(nos);
                transaction.Complete();
            }

            
            return rt;
        }

        /// <summary>
        /// Saves edited rows and keeps dependent rows and shipping notice plans in step.
        /// Finished-product rows act as parents, and each child reached through its shipping notice
        /// plan's FParentRowId is rescaled to the parent's new Qty and added to the save list. Each
        /// row's new-minus-stored Qty is then summed per notice plan and applied inside one
        /// transaction.
        /// </summary>
        public virtual void SaveInterPackingPlan(EntityList<InterPackingPlan> list)
        {
            Dictionary<double, decimal> shipPlanChangeQtyDic = new Dictionary<double, decimal>();
            //获取父项国际装箱计划
            var ids = list.Select(p => p.Id).ToList();
            var changePlans = GetInterPackingPlans(ids);
            // Parents are the reloaded rows whose ProductType is Finished; a null ProductType
            // compares as the enum's default value.
            var parentPlans = changePlans.Where(p => p.ProductType.GetValueOrDefault() == ProductType.Finished)
                .ToList();
            // Parent FRowIds are used to find rows whose shipping notice plan has a matching
            // FParentRowId.
            var rowIds = parentPlans.Select(p => p.FRowId).Distinct().ToList();
            //获取本身国际装箱单及其子项国际装箱单
            var allRelationPlans = this.Query<InterPackingPlan>().Where(
                    p => rowIds.Contains(p.ShippingNoticePlan.FParentRowId)).ToList(null,
                    new EagerLoadOptions().LoadWithViewProperty())
                .GroupBy(p => p.FParentRowId + p.ShippingNoticePlanNo + p.CreateGuid)
                .ToDictionary(p => p.Key, s => s.ToList());
            //计算子项存储物料数量
            foreach (var parent in parentPlans)
            {
                // The key is rebuilt from the parent's FRowId + ShippingNoticePlanNo + CreateGuid
                // to match the grouping key. A child therefore matches only a parent with the same
                // notice plan number and CreateGuid.
                if (allRelationPlans.TryGetValue(parent.FRowId + parent.ShippingNoticePlanNo + parent.CreateGuid,
                    out var children))
                {
                    var fplan = list.FirstOrDefault(p => p.Id == parent.Id);
                    foreach (var child in children)
                    {
                        // Child Qty keeps the BoxRequireQty ratio: with parent BoxRequireQty 2,
                        // child BoxRequireQty 6 and new parent Qty 10, the child gets 10 * (6 / 2)
                        // = 30. Children already in list get the new Qty; others are appended so
                        // they are saved and counted too.
                        child.Qty = fplan.Qty * (child.BoxRequireQty / parent.BoxRequireQty);
                        if (list.Any(p => p.Id == child.Id))
                            list.FirstOrDefault(p => p.Id == child.Id).Qty = child.Qty;
                        else
                            list.Add(child);
                    }
                }
            }

            //重新查询获取新国际装箱计划单
            ids = list.Select(p => p.Id).ToList();
            // Reloaded after children were appended, so oldPlanDic holds the stored, pre-edit Qty
            // of every row in list, including the appended children.
            changePlans = GetInterPackingPlans(ids);

            //获取所有计划最早的数据
            Dictionary<double, InterPackingPlan> oldPlanDic =
                changePlans.ToDictionary(p => p.Id, p => p);
            using (SingleTransactionScope transaction = DbAccesserFactory.TransactionScope("WMS"))
            {
                list.ForEach(p =>
                {
                    if (oldPlanDic.TryGetValue(p.Id, out InterPackingPlan plan))
                    {
                        // The delta is the new minus the stored quantity; for example, stored 20
                        // and edited 30 give +10, which lowers the notice plan's CanBuildQty by
                        // 10. Rows not found in the database contribute nothing.
                        decimal changeQty = p.Qty - plan.Qty;
                        if (shipPlanChangeQtyDic.TryGetValue(plan.ShippingNoticePlanId, out var qty))
                        {
                            shipPlanChangeQtyDic[plan.ShippingNoticePlanId] = qty + changeQty;
                        }
                        else
                        {
                            shipPlanChangeQtyDic.Add(plan.ShippingNoticePlanId, changeQty);
                        }
                    }
                });
                RepositoryFactory.Save(list);
                UpdateShippingNoticePlanQty(shipPlanChangeQtyDic);
                transaction.Complete();
            }
        }

        //更新分批通知计划
        public virtual void UpdateShippingNoticePlanQty(Dictionary<double, decimal> shipPlanChangeQtyDic)
        {
            // Each delta is subtracted from CanBuildQty and added to BuildBoxQty, so positive
            // deltas consume buildable quantity and negative ones return it. Ids with no matching
            // notice plan are skipped. Any plan left below zero throws before the save, e.g.
            // CanBuildQty 5 with delta 8 gives -3.
            List<double> planIds = shipPlanChangeQtyDic.Select(p => p.Key).ToList();
            var updateList = this.Query<CYVIVO.ShipPlan.ShippingNoticePlan>().Where(p => planIds.Contains(p.Id)).ToList();
            foreach (var plan in updateList)
            {
                if (shipPlanChangeQtyDic.TryGetValue(plan.Id, out var qty))
                {
                    plan.CanBuildQty -= qty;
                    plan.BuildBoxQty += qty;
                }

                if (plan.CanBuildQty < 0)
                    throw new ValidationException("数量超过了发货计划的未建箱单数!".L10N());
            }

            RepositoryFactory.Save(updateList);
        }

        /// <summary>
        /// Deletes the selected rows only when every one is in Create. In one transaction it
        /// deletes the linked bills, clears the bill number and new-detail flags on matching sale
        /// out orders, deletes the packing delivery links, and unlinks the bill from all rows
        /// sharing the deleted numbers. It also returns the deleted quantities to the notice plans.
        /// </summary>
        public virtual void DeleteInterPackingPlanList(List<double> idList)
        {
            var plans = GetInterPackingPlans(idList);
            if (plans.Any(p => p.InterPackingPlanState != WMS.Shipment.InterPackingPlans.InterPackingPlanState.Create))
                throw new ValidationException("单据状态不是创建不能删除!".L10N());
            Dictionary<double, decimal> shipPlanChangeQtyDic = new Dictionary<double, decimal>();
            var deleteRequireBillIds = plans.Where(p => p.PackingRequireBillId.HasValue)
                .Select(p => p.PackingRequireBillId.Value)
                .Distinct().ToList();
            // Bills are reloaded so only ids that still exist are passed to the delivery detail
            // lookup.
            EntityList<PackingRequireBill> billList = deleteRequireBillIds.SplitContains(id =>
            {
                return this.Query<PackingRequireBill>().Where(p => id.Contains(p.Id)).ToList();
            });
            var signBillIds = billList.Select(p => p.Id).ToList();
            //获取单据对应的发货申请单
            EntityList<PackingDeliveryDetail> packingDetails =
                AppRuntime.Service.Resolve<PackingRequireBillController>().GetPackDeliveryDetailsByIds(
                    signBillIds);
            // Sale out orders are found by the delivery details' ShippingOrderNo values.
            var plantNos = packingDetails.Select(p => p.ShippingOrderNo).ToList();
            var saleSoIds =
                packingDetails.Select(p => p.ShippingOrderId).Distinct().ToList();
            EntityList<SaleOutSO> soList =
                AppRuntime.Service.Resolve<PackingRequireBillController>().GetSaleOutSOsByNos(plantNos);
            using (SingleTransactionScope transaction = DbAccesserFactory.TransactionScope("WMS"))
            {
                //删除
                DB.Delete<PackingRequireBill>().Where(p => deleteRequireBillIds.Contains(p.Id)).Execute();
                //发货通知单清除箱单
                if (soList.Count > 0)
                {
                    soList.ForEach(e =>
                    {
                        e.PackingRequireBillNo = string.Empty;
                        e.ShippingOrderDetailList.ForEach(detail => detail.IsNewDetail = false);
                    });
                    RepositoryFactory.Save(soList);
                }

                //发货申请通知绑定箱单关系
                if (packingDetails.Count > 0)
                {
                    packingDetails.ForEach(e => e.PersistenceStatus = PersistenceStatus.Deleted);
                    RepositoryFactory.Save(packingDetails);
                }

                //释放对应的国际装箱计划
                var deleteNos = plans.Select(p => p.No).Distinct().ToList();
                // A fresh load by No, so rows that share a number with deleted rows also lose
                // their bill link.
                var updatePlans = GetInterPackingPlanByNos(deleteNos);
                updatePlans.ForEach(e =>
                {
                    e.IsCreateRequire = false;
                    e.PackingRequireBillId = null;
                });
                RepositoryFactory.Save(updatePlans);
                //国际装箱计划单反写分批通知计划数量
                plans.ForEach(p =>
                {
                    // Same negative-delta bookkeeping as forced completion: deleting a row of 40
                    // returns 40 to its notice plan's CanBuildQty.
                    if (shipPlanChangeQtyDic.TryGetValue(p.ShippingNoticePlanId, out var qty))
                    {
                        shipPlanChangeQtyDic[p.ShippingNoticePlanId] = qty - p.Qty;
                    }
                    else
                    {
                        shipPlanChangeQtyDic.Add(p.ShippingNoticePlanId, -p.Qty);
                    }

                    p.PersistenceStatus = PersistenceStatus.Deleted;
                });
                //更新国际装箱单
                RepositoryFactory.Save(plans);
                //更新通知计划
                UpdateShippingNoticePlanQty(shipPlanChangeQtyDic);
                transaction.Complete();
            }
        }

        /// <summary>
        /// Audits a whole plan number. It requires every same-No row to be in Create, then sets
        /// Audit through update statements run over the id list by SplitDataExecute, outside any
        /// transaction scope.
        /// </summary>
        public virtual void AuditInterPackingPlan(List<double> ids)
        {
            var plans = GetAllSameNoInterPackingPlans(ids);
            if (plans.Any(p => p.InterPackingPlanState != WMS.Shipment.InterPackingPlans.InterPackingPlanState.Create))
                throw new ValidationException("单据状态不是创建，不能审核!".L10N());
            ids = plans.Select(p => p.Id).ToList();
            ids.SplitDataExecute(id =>
            {
                DB.Update<InterPackingPlan>().Set(p => p.InterPackingPlanState,
                        WMS.Shipment.InterPackingPlans.InterPackingPlanState.Audit)
                    .Where(p => id.Contains(p.Id)).Execute();
            });
        }

        /// <summary>
        /// Returns a whole plan number to Create from Audit or Generate. It clears the bill and
        /// tail flags and the tail box number, clears the linked bills and deletes tail boxes by
        /// No, all in one transaction. PackingRequireBillId on the rows is not reset by the update.
        /// </summary>
        public virtual void CancelAuditInterPackingPlan(List<double> ids)
        {
            var plans = GetAllSameNoInterPackingPlans(ids);
            if (plans.Any(p =>
                p.InterPackingPlanState != WMS.Shipment.InterPackingPlans.InterPackingPlanState.Audit &&
                p.InterPackingPlanState != WMS.Shipment.InterPackingPlans.InterPackingPlanState.Generate))
                throw new ValidationException("单据状态不是审核，不能取消审核!".L10N());
            // Blocked when any row is linked to a bill and the PackingState carried on that row is
            // no longer Create.
            if (plans.Any(p => p.PackingRequireBillId.HasValue && p.PackingState != PackingState.Create))
                throw new ValidationException("装箱需求单不是创建状态，不能取消审核!".L10N());
            ids = plans.Select(p => p.Id).ToList();
            using (SingleTransactionScope transaction = DbAccesserFactory.TransactionScope("WMS"))
            {
                ids.SplitDataExecute(id =>
                {
                    DB.Update<InterPackingPlan>().Set(p => p.InterPackingPlanState,
                        WMS.Shipment.InterPackingPlans.InterPackingPlanState.Create)
                        .Set(p => p.IsCreateRequire, false)
                        .Set(p => p.IsCreateTail, false)
                        .Set(p => p.TailBoxNo, "")
                        .Where(p => id.Contains(p.Id)).Execute();
                });
                //清除装箱需求单
                var requireBillIds = plans.Where(p => p.PackingRequireBillId.HasValue)
                    .Select(p => p.PackingRequireBillId.Value).Distinct().ToList();
                AppRuntime.Service.Resolve<PackingRequireBillController>().ClearPackingRequireBill(
                    requireBillIds);
                //清除尾箱
                var nos = plans.Select(p => p.No).Distinct().ToList();
                AppRuntime.Service.Resolve<TailBoxController>().DeleteTailBox(nos);
                transaction.Complete();
            }
        }

        /// <summary>
        /// Deletes the bills by id and the tail boxes by No, then resets the passed rows to Audit
        /// with no bill, flags or tail number. Unlike CancelAuditInterPackingPlan, it saves the
        /// passed entities instead of issuing update statements, and it opens no transaction.
        /// </summary>
        public virtual void ClearInterPackingPlan(EntityList<InterPackingPlan> interList)
        {
            var billIds = interList.Where(p => p.PackingRequireBillId.HasValue).Select(p => p.PackingRequireBillId.Value)
                .Distinct()
                .ToList();
            //清除装箱需求单
            AppRuntime.Service.Resolve<PackingRequireBillController>().DeletePackingRequireBill(billIds);
            //清除尾箱
            var nos = interList.Select(p => p.No).Distinct().ToList();
            AppRuntime.Service.Resolve<TailBoxController>().DeleteTailBox(nos);
            //清除装箱状态
            interList.ForEach(e =>
            {
                e.InterPackingPlanState = WMS.Shipment.InterPackingPlans.InterPackingPlanState.Audit;
                e.IsCreateRequire = false;
                e.IsCreateTail = false;
                e.TailBoxNo = "";
                e.PackingRequireBillId = null;
            });
            RepositoryFactory.Save(interList);
        }

        /// <summary>
        /// Requires Audit and no existing bill, then passes each plan number's rows separately to
        /// CreateOtherBills in normal mode with isValidateBox set. A number with no full carton
        /// throws, and because all calls share one scope, that scope is left uncompleted.
        /// </summary>
        public virtual void CreateRequireBill(List<double> ids)
        {
            var plans = GetAllSameNoInterPackingPlans(ids);
            if (plans.Any(p => p.InterPackingPlanState != WMS.Shipment.InterPackingPlans.InterPackingPlanState.Audit))
                throw new ValidationException("单据状态不是审核，不能生成箱单!".L10N());
            if (plans.Any(p => p.IsCreateRequire))
                throw new ValidationException("单据已生成箱单，不能重复生成!".L10N());
            var dic = plans.GroupBy(p => p.No)
                .ToDictionary(p => p.Key, s => s.AsEntityList());
            //计算物料总量
            //拆分箱数
            //生成箱单，尾箱
            using (SingleTransactionScope transaction = DbAccesserFactory.TransactionScope("WMS"))
            {
                foreach (var planList in dic)
                {
                    CreateOtherBills(planList.Value, false, true);
                }

                transaction.Complete();
            }
        }

        /// <summary>
        /// Tail-only counterpart of CreateRequireBill. It refuses rows already flagged
        /// IsCreateTail, then calls CreateOtherBills per plan number with isByTail set; that throws
        /// for a number whose quantities divide exactly into cartons.
        /// </summary>
        public virtual void CreateTailBox(List<double> ids)
        {
            //强制生成尾箱
            var plans = GetAllSameNoInterPackingPlans(ids);
            if (plans.Any(p => p.InterPackingPlanState != WMS.Shipment.InterPackingPlans.InterPackingPlanState.Audit))
                throw new ValidationException("单据状态不是审核，不能生成尾箱!".L10N());
            if (plans.Any(p => p.IsCreateTail))
                throw new ValidationException("单据已生成尾箱，不能重复生成!".L10N());
            var dic = plans.GroupBy(p => p.No)
                .ToDictionary(p => p.Key, s => s.AsEntityList());
            //计算物料总量
            //生成尾箱
            using (SingleTransactionScope transaction = DbAccesserFactory.TransactionScope("WMS"))
            {
                foreach (var planList in dic)
                {
                    CreateOtherBills(planList.Value, true, true);
                }

                transaction.Complete();
            }
        }

        /// <summary>
        /// 生成箱单
        /// </summary>
        /// <param name="planId">发容计划明细</param>
        public virtual string CreatePackingRequireBillByPlanId(double planId)
        {
            // Ensures one plan row has a requirement bill and returns the bill number. A row whose
            // bill id is null or 0 gets a new empty bill (zero cartons and weights) whose
            // pre-generated Id is written to the row, and both are saved in one transaction.
            // Otherwise the row's PackingRequireBillNo is returned, and other rows with the same
            // No are not touched.
            string rtNo = string.Empty;
            var plan = RF.GetById<InterPackingPlan>(planId, new EagerLoadOptions().LoadWithViewProperty());
            if (null == plan)
            {
                throw new ValidationException("该单据不存在与系统或已被删除！");
            }

            if (plan.PackingRequireBillId == null || plan.PackingRequireBillId == 0)
            {
                PackingRequireBill billData = new PackingRequireBill();
                billData.GenerateId();
                billData.No = AppRuntime.Service.Resolve<PackingRequireBillController>().GetPackingRequireBillNo();
                billData.InterPackingPlanNo = plan.No;
                billData.SourceCode = "装箱计划";
                billData.PackingState = PackingState.Create;
                billData.UploadState = YesNo.No;
                billData.CustomerId = plan.CustomerId;
                billData.PackingNum = 0M;
                billData.Weight = 0M;
                billData.BubbleWeight = 0M;
                plan.PackingRequireBillId = billData.Id;
                plan.IsCreateRequire = true;
                using (SingleTransactionScope transaction =
                    DbAccesserFactory.TransactionScope("WMS"))
                {
                    rtNo = billData.No;
                    RepositoryFactory.Save(plan);
                    RepositoryFactory.Save(billData);
                    transaction.Complete();
                }
            }
            else
            {
                rtNo = plan.PackingRequireBillNo;
            }

            return rtNo;
        }
    }
}
