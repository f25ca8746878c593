/*
 * Manages outsourced stock-preparation plans. The path runs from incoming ship-plan parameters
 * through saving, audit, warehouse assignment and shipping-order creation, and then on to
 * force-completion or force-closing. CreateOutSourceStockPlan builds plans that are always in
 * create state and saves them. It then calls AuditOutSourceStockPlans, which moves them to review
 * and fills in missing warehouses through ErpWarehousePlans. Last it calls CreateShipment, which
 * locks the plans with the IsRunning flag, groups them into SoParam records by MergeCreateRule and
 * marks the matching stock details Running. Quantities move between RequireQty, NoCreateQty,
 * CreateQty and CancelQty, and these fields drive each state change.
 */
using CYVIVO.Core.Enums;
using CYVIVO.CSM.Customers;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.Shipment;
using CYVIVO.Items;
using CYVIVO.LES.StockOrders;
using CYVIVO.MES.OutSourceStocks;
using CYVIVO.ShipPlan;
using CYVIVO.Warehouses;
using CYVIVO.Warehouses.Enums;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.MES.OutSourceStockPlans
{
    public class OutSourceStockPlanController : DomainController
    {
        /// <summary>
        /// 查询委外备料计划
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<OutSourceStockPlan> GetOutSourceStockPlans(OutSourceStockPlanCriteria criteria)
        {
            // Every result is restricted to plans whose SourceType is BashedCreate, which is the
            // only source type CreateOutSourceStockPlan assigns; every other criterion below is
            // optional and is applied only when supplied.
            var query = this.Query<OutSourceStockPlan>()
                .Where(p => p.SourceType == DeliverySourceType.BashedCreate
              );

            // Text criteria such as No, ItemManagerName and the bill fields use Contains, so they
            // match any substring rather than the whole value.
            if (criteria.No.IsNotEmpty())
            {
                query.Where(p => p.No.Contains(criteria.No));
            }

            if (criteria.State.HasValue)
            {
                query.Where(p => p.State == criteria.State.Value);
            }

            if (criteria.OrderType.HasValue)
            {
                query.Where(p => p.OrderType == criteria.OrderType.Value);
            }

            if (criteria.SupplierId.HasValue)
            {
                query.Where(p => p.SupplierId == criteria.SupplierId.Value);
            }

            // Item is joined only when an item code or name is given, and each of the two
            // conditions is then added only if its own value is non-empty.
            if (criteria.ItemCode.IsNotEmpty() || criteria.ItemName.IsNotEmpty())
            {
                query.Join<Item>((x, y) => y.Id == x.ItemId)
                     .WhereIf<Item>(criteria.ItemCode.IsNotEmpty(), (x, y) => y.Code.Contains(criteria.ItemCode))
                     .WhereIf<Item>(criteria.ItemName.IsNotEmpty(), (x, y) => y.Name.Contains(criteria.ItemName));
            }

            // The delivery-date range is inclusive at both ends, and either end may be left open.
            if (criteria.DeliveryDate.BeginValue.HasValue)
            {
                query.Where(p => p.DeliveryDate >= criteria.DeliveryDate.BeginValue.Value);
            }

            if (criteria.DeliveryDate.EndValue.HasValue)
            {
                query.Where(p => p.DeliveryDate <= criteria.DeliveryDate.EndValue.Value);
            }

            // IsFilter hides plans that are already closed or cancelled-complete.
            if (criteria.IsFilter)
            {
                query.Where(p => p.State != DeliveryState.ClosePlan && p.State != DeliveryState.CancelComplete);
            }

            // These three filters and the BillNo, LineNo and PoNo filters further down reach
            // through OutSourceStock to its OutSourceItemBill.
            if (criteria.ItemBillNo.IsNotEmpty())
            {
                query.Where(p => p.OutSourceStock.OutSourceItemBill.No.Contains(criteria.ItemBillNo));
            }

            if (criteria.ItemManagerName.IsNotEmpty())
            {
                query.Where(p => p.ItemManagerName.Contains(criteria.ItemManagerName));
            }

            if (criteria.WarehouseId.HasValue)
            {
                query.Where(p => p.WarehouseId == criteria.WarehouseId.Value);
            }

            if (criteria.TargetWarehouseId.HasValue)
            {
                query.Where(p => p.TargetWarehouseId == criteria.TargetWarehouseId.Value);
            }

            if (criteria.KittingType.HasValue)
            {
                query.Where(p => p.KittingType == criteria.KittingType.Value);
            }


            if (criteria.BillNo.IsNotEmpty())
            {
                query.Where(p => p.OutSourceStock.OutSourceItemBill.BillNo.Contains(criteria.BillNo));
            }

            if (criteria.LineNo.IsNotEmpty())
            {
                query.Where(p => p.OutSourceStock.OutSourceItemBill.BillLineNo.Contains(criteria.LineNo));
            }

            if (criteria.PoNo.IsNotEmpty())
            {
                query.Where(p => p.OutSourceStock.OutSourceItemBill.PoNo.Contains(criteria.PoNo));
            }

            query.OrderBy(criteria.OrderInfoList);

            // Sorting and paging come from the criteria, and view properties are eager-loaded so
            // the list can be shown without further loads.
            return query.ToList(criteria.PagingInfo,
                new EagerLoadOptions()
                .LoadWithViewProperty()
                );
        }

        /// <summary>
        /// 根据ids获取委外备料计划
        /// </summary>
        /// <param name="planIds"></param>
        /// <returns></returns>
        public virtual EntityList<OutSourceStockPlan> GetOutSourceStockPlans(List<double> planIds)
        {
            // A null or empty id list returns an empty list without touching the database.
            if (planIds == null || planIds.Count == 0)
            {
                return new EntityList<OutSourceStockPlan>();
            }
            else
            {
                // The lambda is given a subset of the ids, called sons, and returns the plans for
                // that subset; the results are then merged into one EntityList. Ids with no
                // matching plan are simply absent from the result.
                return planIds.SplitContains(sons =>
                {
                    return this.Query<OutSourceStockPlan>()
                        .Where(p => sons.Contains(p.Id))
                        .ToList(ep: new EagerLoadOptions().LoadWithViewProperty());
                }).ToEntityList();
            }
        }

        /// <summary>
        /// 创建委外备料计划
        /// </summary>
        /// <param name="planParams"></param>
        public virtual void CreateOutSourceStockPlan(List<ShipPlanParam> planParams)
        {
            // A null or empty batch is a no-op; no plan is saved and no shipment is created.
            if (planParams == null || !planParams.Any())
            {
                return;
            }
            var itemCodes = planParams.Select(p => p.ItemCode).Distinct().ToList();
            // All lookups are batched by distinct code before the loop, so each controller is
            // called once per batch rather than once per plan.
            var items = Service.Resolve<ItemController>().GetItems(itemCodes);
            // When none of the item codes resolves, the batch fails before any other lookup. A
            // single missing code is caught inside the loop.
            if (!items.Any())
            {
                throw new ValidationException("未找到物料".L10N());
            }

            var supplierCodes = planParams.Select(p => p.SupplierCode).Distinct().ToList();
            var suppliers = Service.Resolve<SupplierController>().GetSuppliers(supplierCodes);

            var warehouseCodes = planParams.Select(p => p.WarehouseCode).Distinct().ToList();
            var warehouses = Service.Resolve<WarehouseController>().GetWarehouseList(warehouseCodes);

            var targetWarehouseCodes = planParams.Select(p => p.TargetWarehouseCode).Distinct().ToList();
            var targetWarehouses = Service.Resolve<WarehouseController>().GetWarehouseList(targetWarehouseCodes);

            // 检验货主是否存在
            var storerCodes = planParams.Select(p => p.StorerCode).Distinct().ToList();
            
            // Only storer codes that exist as customers come back. Each code is checked inside the
            // loop.
            var storerCustomers = Service.Resolve<CustomerController>().GetCustomerTypeCustomers(storerCodes);

            EntityList<OutSourceStockPlan> deliveryPlans = new EntityList<OutSourceStockPlan>();
            foreach (var shipPlan in planParams)
            {
                var deliveryPlan = new OutSourceStockPlan();
                deliveryPlan.GenerateId();
                // The three quantity fields all start at the incoming Qty. For example, Qty 10
                // gives RequireQty 10, NoCreateQty 10 and CreateQty 10, so the whole amount is
                // queued for the first shipping order.
                deliveryPlan.OrderType = (OrderType)shipPlan.OrderType;
                deliveryPlan.TransactionId = shipPlan.TransactionId;
                deliveryPlan.CreateQty = shipPlan.Qty;
                deliveryPlan.RequireQty = shipPlan.Qty;
                deliveryPlan.NoCreateQty = shipPlan.Qty;
                deliveryPlan.State = DeliveryState.create;
                deliveryPlan.No = shipPlan.PlanOrderNo;
                deliveryPlan.LineNo = shipPlan.PlanDtlLineNo;

                // The item list is checked for being empty and for this code. If this item
                // code was not found, the whole batch is refused.
                var item = items.FirstOrDefault(p => p.Code == shipPlan.ItemCode);
                if (item == null)
                {
                    throw new ValidationException("未找到物料".L10N());
                }
                deliveryPlan.ItemId = item.Id;
                deliveryPlan.Item = item;
                deliveryPlan.TargetErpWarehouseId = shipPlan.TargetErpWarehouseId;

                deliveryPlan.ItemExtProp = shipPlan.ItemExtProp;
                deliveryPlan.ItemExtPropName = shipPlan.ItemExtPropName;
                deliveryPlan.DeliveryDate = shipPlan.DeliveryDate;
                // Unlike items and storers, an unknown supplier or warehouse code does not fail;
                // it leaves the Id null. A null WarehouseId is later filled in by
                // ErpWarehousePlans during the audit.
                deliveryPlan.SupplierId = suppliers.FirstOrDefault(t => t.Code == shipPlan.SupplierCode)?.Id;
                deliveryPlan.WarehouseId = warehouses.FirstOrDefault(t => t.Code == shipPlan.WarehouseCode)?.Id;
                deliveryPlan.TargetWarehouseId = targetWarehouses.FirstOrDefault(t => t.Code == shipPlan.TargetWarehouseCode)?.Id;

                deliveryPlan.OrderNo = shipPlan.OrderNo;
                deliveryPlan.OrderLineNo = shipPlan.OrderLineNo;
                // An empty storer code is accepted; a non-empty code that is not a known customer
                // rejects the whole batch before anything is saved.
                if (shipPlan.StorerCode.IsNotEmpty() && !storerCustomers.Any(p => p.Code == shipPlan.StorerCode))
                {
                    throw new ValidationException("货主编码不存在".L10nFormat(shipPlan.StorerCode));
                }
                deliveryPlan.StorerCode = shipPlan.StorerCode;

                deliveryPlan.ProjectNo = shipPlan.ProjectNo;
                deliveryPlan.TaskNo = shipPlan.TaskNo;
                deliveryPlan.LotCode = shipPlan.LotCode;
                deliveryPlan.ProductBatch = shipPlan.ProductBatch;
                deliveryPlan.SourceType = DeliverySourceType.BashedCreate; //委外备料单

                // Both stock ids are read with .Value, so a parameter without them throws
                // InvalidOperationException and stops the batch.
                deliveryPlan.OutSourceStockId = shipPlan.OutSourceStockId.Value;
                deliveryPlan.OutSourceStockDetailId = shipPlan.OutSourceStockDetailId.Value;
                deliveryPlan.ErpKey = shipPlan.ErpKey;
                deliveryPlan.ItemManagerName = shipPlan.ItemManagerName;
                deliveryPlan.ErpWarehouseId = shipPlan.ErpWarehouseId;

                deliveryPlans.Add(deliveryPlan);
            }
            // Saving, auditing and shipment creation share one transaction, so a failure in any of
            // them leaves no plan saved when the scope is not completed. The order matters: the
            // audit reloads the plans by id and needs them saved, and CreateShipment needs them in
            // review state with a warehouse.
            using (var ts = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(deliveryPlans);

                AuditOutSourceStockPlans(deliveryPlans.Select(p => p.Id).ToList());

                CreateShipment(deliveryPlans.Select(p => p.Id).ToList());

                ts.Complete();
            }
        }

        /// <summary>
        /// 更新委外备料计划状态
        /// </summary>
        /// <param name="deliveryPlans"></param>
        public virtual void UpdateOutSourceStockPlanState(EntityList<OutSourceStockPlan> deliveryPlans)
        {
            // The checks run in order and later matches overwrite earlier ones. With RequireQty 10
            // and NoCreateQty 10 the state becomes review. With RequireQty 10 and NoCreateQty 4 it
            // becomes running. With NoCreateQty 0 and DeliveryQty 3 it becomes CompleteDelivery.
            // With RequireQty 0, NoCreateQty 0 and DeliveryQty 0 it is first set to review and
            // then overwritten to CancelComplete. When none of the checks match, the state is left
            // unchanged.
            deliveryPlans.ForEach(p =>
            {
                if (p.RequireQty == p.NoCreateQty)
                {
                    //待备料
                    p.State = DeliveryState.review;
                }
                if (p.RequireQty > p.NoCreateQty && p.NoCreateQty > 0)
                {
                    //部分备料
                    p.State = DeliveryState.running;
                }
                if (p.NoCreateQty <= 0 && p.DeliveryQty > 0)
                {
                    //备料完成
                    p.State = DeliveryState.CompleteDelivery;
                }
                if (p.NoCreateQty == 0 && p.DeliveryQty == 0)
                {
                    //强制完成
                    p.State = DeliveryState.CancelComplete;
                }
            });
        }

        /// <summary>
        /// 委外备料计划审核
        /// </summary>
        /// <param name="planIds"></param>
        public virtual void AuditOutSourceStockPlans(List<double> planIds)
        {
            //查询备料计划
            var plans = GetOutSourceStockPlans(planIds);
            // The state check covers the whole batch, so one plan outside create state rejects all
            // of them before anything is changed.
            if (plans.Any(p => p.State != DeliveryState.create))
            {
                throw new ValidationException("委外备料计划必须是创建状态,才能进行审核操作!".L10N());
            }
            using (var ts = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                //修改状态
                plans.ForEach(p =>
                {
                    // CreateQty is reset to the full remaining quantity, so the next
                    // shipping-order run takes everything not yet ordered.
                    p.CreateQty = p.NoCreateQty;
                    p.State = DeliveryState.review;
                });
                RepositoryFactory.Save(plans);

                // Only plans that still lack a warehouse are passed on, so a warehouse set at
                // creation is kept. ErpWarehousePlans reloads them after this save, which is why
                // it accepts review state.
                var noWaehousePlanIds = plans.Where(p => p.WarehouseId == null).Select(p => p.Id).ToList();
                //仓库分配
                ErpWarehousePlans(noWaehousePlanIds);

                ts.Complete();
            }
        }

        /// <summary>
        /// 委外备料计划自动分配仓库规则
        /// </summary>
        /// <param name="planIds"></param>
        public virtual void ErpWarehousePlans(List<double> planIds)
        {
            //查询备料计划
            var plans = GetOutSourceStockPlans(planIds);

            // Plans in create, review or running state may have their warehouse reassigned; any
            // other state rejects the whole batch.
            if (plans.Any(p => p.State != DeliveryState.create && p.State != DeliveryState.review && p.State != DeliveryState.running))
            {
                throw new ValidationException("委外备料计划必须是创建、审核、执行中的状态,才能进行分配仓库操作!".L10N());
            }

            //查找逻辑仓和库位
            var erpWarehouse_WarehouseCode = Service.Resolve<WarehouseController>().GetWmsErpWarehouses().ToDictionary(p => p.Id, p => p.WarehouseCode);
            var wareHouseCodes = erpWarehouse_WarehouseCode.Select(p => p.Value).Distinct().ToList();

            var warehouse_Code = Service.Resolve<WarehouseController>().GetWarehouseList(wareHouseCodes).ToDictionary(p => p.Code);

            // The warehouse with code YCL is the fallback for every case the mapping cannot
            // resolve. If it does not exist, the fallback sets WarehouseId to null.
            var commonWarehouse = Service.Resolve<WarehouseController>().GetWarehouseByCode("YCL");
            using (var ts = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                //修改状态
                foreach (var item in plans)
                {
                    // A null ErpWarehouseId is looked up as 0. So does any id with no mapping, and
                    // either case falls through to the fallback warehouse.
                    if (erpWarehouse_WarehouseCode.TryGetValue(item.ErpWarehouseId ?? 0, out string warehouseCode))
                    {                       
                        if (warehouse_Code.TryGetValue(warehouseCode, out Warehouse warehouse))
                        {
                            // A mapped warehouse whose Category is W08 is also replaced by the
                            // fallback warehouse; only other categories keep the mapped warehouse.
                            if (warehouse.Category == "W08")
                            {
                                item.WarehouseId = commonWarehouse?.Id;
                            }
                            else
                            {
                                item.WarehouseId = warehouse?.Id;
                            }
                        } else
                        {
                            item.WarehouseId = commonWarehouse?.Id;
                        }
                      
                    }
                    else
                    {
                        item.WarehouseId = commonWarehouse?.Id;  //默认生产仓
                    }
                }

                RepositoryFactory.Save(plans);

                ts.Complete();
            }
        }

        /// <summary>
        /// 委外备料计划自动分配仓库规则
        /// </summary>
        /// <param name="planIds"></param>
        public virtual void AssignWarehousePlans(List<double> planIds)
        {
            //查询备料计划
            var plans = GetOutSourceStockPlans(planIds);

            // Same state rule as ErpWarehousePlans, but the warehouse here comes from the
            // assign-warehouse rules rather than the ERP warehouse mapping.
            if (plans.Any(p => p.State != DeliveryState.create && p.State != DeliveryState.review && p.State != DeliveryState.running))
            {
                throw new ValidationException("委外备料计划必须是创建、审核、执行中的状态,才能进行分配仓库操作!".L10N());
            }
            var itemIds = plans.Select(p => p.ItemId).Distinct().ToList();
            //查询物料
            var items = Service.Resolve<ItemController>().GetItemList(itemIds);
            using (var ts = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                //修改状态
                plans.ForEach(p =>
                {
                    // The item may be null when its id was not found. It is passed to the rule
                    // lookup as is, and a plan with no matching rule gets a null WarehouseId.
                    var item = items.FirstOrDefault(t => t.Id == p.ItemId);
                    var assignWarehouseRule = Service.Resolve<AssignWarehouseRuleController>().GetAssignWarehouseRuleData(p.OrderType,
                                                                                                                       item,
                                                                                                                       null,
                                                                                                                       p.SupplierId,
                                                                                                                       null,
                                                                                                                       null);
                    p.WarehouseId = assignWarehouseRule?.WarehouseId;
                });
                RepositoryFactory.Save(plans);

                ts.Complete();
            }
        }

        /// <summary>
        /// 委外备料计划强制完成
        /// </summary>
        /// <param name="planIds"></param>
        public virtual void ForceCompleteDeliveryPlans(List<double> planIds)
        {
            //查询备料计划
            var plans = GetOutSourceStockPlans(planIds);

            // Only reviewed or running plans can be force-completed; a plan still in create state
            // has no shipping order to finish.
            if (plans.Any(p => p.State != DeliveryState.review && p.State != DeliveryState.running))
            {
                throw new ValidationException("委外备料计划必须是审核、执行中状态,才能进行强制完成操作!".L10N());
            }

            using (var ts = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                //更改备料计划状态
                plans.ForEach(p =>
                {
                    // The remaining quantity is captured before NoCreateQty is zeroed, because the
                    // detail and bill updates below need the amount just cancelled. For example,
                    // RequireQty 10, CancelQty 0 and NoCreateQty 4 give CancelQty 4, so the state
                    // becomes CompleteDelivery and 4 is pushed to both updates. With NoCreateQty
                    // 10 instead, CancelQty reaches 10, which equals RequireQty, so the state
                    // becomes CancelComplete.
                    decimal cancelQty = p.NoCreateQty;
                    p.CancelQty += p.NoCreateQty;
                    p.NoCreateQty = 0;
                    if (p.CancelQty == p.RequireQty)
                    {
                        p.State = DeliveryState.CancelComplete;
                    }
                    if (p.CancelQty < p.RequireQty)
                    {
                        p.State = DeliveryState.CompleteDelivery;
                    }
                    p.CreateQty = 0;
                    Service.Resolve<OutSourceStockController>().UpdateDtlCancelQtyById(p.OutSourceStockDetailId, cancelQty);
                    Service.Resolve<OutSourceStockController>().UpdateOutSourceItemBillDtlBuildQtyById(p.OutSourceItemBillDtlId,cancelQty); //代发料数量--
                });
                RepositoryFactory.Save(plans);
                // The headers are reloaded after the detail cancel quantities are updated, so
                // their state is worked out from the detail states as they now stand.
                var outSourceStockIds = plans.Select(p => p.OutSourceStockId).Distinct().ToList();

                var outSourceStocks = Service.Resolve<OutSourceStockController>().GetOutSourceStockByIds(outSourceStockIds);

                //更新委外备料单的状态
                outSourceStocks.ForEach(p =>
                {
                    // A header changes only when every detail is completed, cancelled or partly
                    // cancelled. It becomes Cancelled when all details are cancelled and
                    // PartlyCancel otherwise; a header with any other detail state is left as it
                    // is. A header with no details satisfies both checks and becomes Cancelled.
                    if (p.OutSourceStockDetailList.All(q => q.StockState == StockState.Completed || q.StockState == StockState.Cancelled || q.StockState == StockState.PartlyCancel))
                    {
                        if (p.OutSourceStockDetailList.All(q => q.StockState == StockState.Cancelled))
                        {
                            p.StockState = StockState.Cancelled;
                        }
                        else
                            p.StockState = StockState.PartlyCancel;
                    }
                });

                RepositoryFactory.Save(outSourceStocks);
                ts.Complete();
            }
        }

        /// <summary>
        /// 委外备料计划批量编辑时间
        /// </summary>
        /// <param name="viewModel"></param>
        public virtual void UpdateDeliveryDates(LES.StockPlans.ViewModels.StockPlanEditTimesViewModel viewModel)
        {
            // Ids is a comma-separated list. A token that is empty or not a number makes
            // double.Parse throw a FormatException, and because the sequence is lazy this happens
            // when the update condition is built, not on this line.
            var ids = viewModel.Ids.Split(',').Select(t => double.Parse(t));
            // A single bulk update writes the new date straight to the rows; it does no state
            // check and loads no entities.
            DB.Update<OutSourceStockPlan>()
                    .Set(t => t.DeliveryDate, viewModel.Time)
                    .Where(t => ids.Contains(t.Id))
                    .Execute();
        }

        /// <summary>
        /// 创建发运订单
        /// </summary>
        /// <param name="planIds"></param>
        public virtual void CreateShipment(List<double> planids)
        {
            // The IsRunning flag acts as a lock and is set in its own transaction before the work
            // starts. If it fails because another run holds a plan, the try block is never
            // entered, so the finally does not clear a flag this call did not set.
            UpdateOutSourceStockPlanIsRunning(planids, true);

            try
            {
                using (var ts = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
                {
                    CreateSoByOutSourceStockPlans(planids);
                    UpdateStockDtlState(planids);
                    ts.Complete();
                }                
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a ValidationException that carries only the original
                // message.
                throw new ValidationException(ex.Message);
            }
            finally
            {
                // The flag is cleared whether the work succeeds or fails, so plans are not left
                // locked.
                UpdateOutSourceStockPlanIsRunning(planids, false);
            }
        }
        public virtual void UpdateOutSourceStockPlanIsRunning(List<double> ids, bool isRunning)
        {
            using (var ts = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                int count = 0;
                // Only rows whose flag differs from the target are updated, so the count falls
                // short when any plan already holds the wanted value. For example, three ids with
                // one already running give a count of 2, and the call throws. The ids must also be
                // distinct and must all exist, or the count can never match.
                ids.SplitDataExecute(sons =>
                {
                    count += DB.Update<OutSourceStockPlan>()
                    .Set(p => p.IsRunning, isRunning)
                    .Where(p => sons.Contains(p.Id) && p.IsRunning != isRunning)
                    .Execute();
                });
                if (count != ids.Count) throw new ValidationException("选择的委外备料计划其他人正在运行中，请稍后重新选择!".L10N());
                ts.Complete();
            }


        }
        public virtual void UpdateStockDtlState(List<double> planIds)
        {
            var plans = GetOutSourceStockPlans(planIds);
            plans.ForEach(p =>
            {
                // Only outsourced-creation plans push their stock detail to Running; other order
                // types leave the detail untouched.
                if (p.SourceType == DeliverySourceType.BashedCreate && p.OrderType == OrderType.OutSourceCreate)
                {
                    Service.Resolve<OutSourceStockController>().UpdateDtlStateById(p.OutSourceStockDetailId, StockState.Running); //委外备料单行为执行中
                }
            });
        }
        /// <summary>
        /// 获取合并规则配置
        /// </summary>
        /// <param name="orderTypes"></param>
        /// <returns></returns>
        public virtual EntityList<MergeCreateRule> GetMergeCreateRules(List<OrderType> orderTypes)
        {
            // Rules are fetched for all given order types in one query; an empty list returns no
            // rules.
            return this.Query<MergeCreateRule>().Where(p => orderTypes.Contains(p.OrderType))
                .ToList();
        }

        /// <summary>
        /// 创建出库单
        /// </summary>
        /// <param name="planIds"></param>
        public virtual void CreateSoByOutSourceStockPlans(List<double> planIds)
        {
            var result = new List<double>();
            using (var ts = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                planIds.SplitDataExecute(sons =>
                {
                    DB.Update<OutSourceStockPlan>()
                    .Where(p => sons.Contains(p.Id))
                    .Execute();
                });
                //查询备料计划
                var plans = GetOutSourceStockPlans(planIds);
                // Every plan must be reviewed or running, have a warehouse, and have a CreateQty
                // above zero that is no more than NoCreateQty. For example, NoCreateQty 6 with
                // CreateQty 8 rejects the whole batch.
                if (plans.Any(p => p.State != DeliveryState.review && p.State != DeliveryState.running))
                {
                    throw new ValidationException("委外备料计划必须是审核、执行中状态,才能进行创建发运订单操作!".L10N());
                }
                if (plans.Any(p => p.WarehouseId == null))
                {
                    throw new ValidationException("委外备料计划的发货仓库不能为空,才能进行创建发运订单操作!".L10N());
                }
                if (plans.Any(p => p.CreateQty <= 0 || p.CreateQty > p.NoCreateQty))
                {
                    throw new ValidationException("委外备料计划必须需创单数量大于0且小于等于未建单数,才能进行创建发运订单操作!".L10N());
                }

                var orderTypes = plans.Select(p => p.OrderType).Distinct().ToList();
                var rules = GetMergeCreateRules(orderTypes);
                // Plans are grouped only under a rule whose OrderType matches. A plan whose type
                // has no rule is refused before any quantity is reduced.
                if (!rules.Any())
                {
                    throw new ValidationException("合并创单规则未初始化数据".L10N());
                }
                // Even when some rules exist, a plan whose order type has none rejects the batch,
                // so no plan is left out of grouping.
                if (plans.Any(p => !rules.Any(r => r.OrderType == p.OrderType)))
                {
                    throw new ValidationException("合并创单规则未初始化数据".L10N());
                }

                var soParams = new List<SoParam>();
                // Each rule takes only the plans of its own order type, and those plans are
                // grouped into SoParam records according to that rule's flags.
                foreach (var rule in rules)
                {
                    var selPlanDatas = plans.Where(p => p.OrderType == rule.OrderType).ToList();
                    if (selPlanDatas.Any())
                    {
                        GetSoParams(selPlanDatas, rule, soParams);
                    }
                }
                if (soParams.Any())
                {
                    var itemIds = new List<double>();
                    soParams.ForEach(p =>
                    {
                        itemIds.AddRange(p.SoRequireDtlParams.Select(q => q.ItemId).Distinct().ToList());
                    });
                    // Every item in the new orders must be location-tracked; one item that is not
                    // rejects the whole batch before any shipping order is created.
                    var isLocation = Service.Resolve<IItemStockData>().CheckItemsIsLocation(itemIds);
                    if (!isLocation) throw new ValidationException("存在不是序列号管理位置跟踪模式的物料，无法支持备料".L10N());
                    result.AddRange(Service.Resolve<IShippingOrder>().CreateSoByDeliveryPlan(soParams));
                }
                // After the orders are built, review plans become running. NoCreateQty then drops
                // by CreateQty, and CreateQty is reset to what is left. For example, NoCreateQty
                // 10 with CreateQty 4 leaves 6 and 6, and CreateQty 10 leaves 0 and 0. The state
                // here stays running even when nothing remains.
                plans.ForEach(p =>
                {
                    if (p.State == DeliveryState.review)
                    {
                        p.State = DeliveryState.running;
                    }
                    p.NoCreateQty -= p.CreateQty;
                    p.CreateQty = p.NoCreateQty;
                    p.KittingType = null;
                });

                RepositoryFactory.Save(plans);

                ts.Complete();
            }
            // The created shipping orders are audited only after the transaction scope has been
            // completed and disposed.
            if (result.Any())
            {
                Service.Resolve<IShippingOrder>().AuditShippingOrderData(result);
            }
        }

        /// <summary>
        /// 根据委外备料计划到拼装创建出库单的参数
        /// </summary>
        /// <param name="selPlanDatas"></param>
        /// <param name="rule"></param>
        /// <param name="soParams"></param>
        private void GetSoParams(List<OutSourceStockPlan> selPlanDatas, MergeCreateRule rule, List<SoParam> soParams)
        {
            // Plans share a SoParam only when every key part matches. Delivery date, No, OrderNo
            // and ERP warehouse are part of the key only when the rule's flag asks for them, and
            // otherwise each is replaced by a constant. For example, with IsSameDeliveryDate
            // false, two plans that differ only in date end up in one SoParam with two detail
            // rows. WarehouseId.Value cannot fail here, because plans without a warehouse were
            // already rejected.
            var soDict = selPlanDatas.GroupBy(p => new
            {
                // 单据类型
                OrderType = p.OrderType,
                // 业务类型
                p.TransactionId,
                // 逻辑仓仓库
                WarehouseId = p.WarehouseId.Value,
                // 客户
                StorerCode = p.StorerCode,
                // 供应商
                SupplierId = p.SupplierId,
                /// 时间 
                DeliveryDate = rule.IsSameDeliveryDate ? p.DeliveryDate : (DateTime?)null,
                /// 编号
                No = rule.IsSameNo ? p.No : string.Empty,
                /// 订单编号
                OrderNo = rule.IsSameOrderNo ? p.OrderNo : string.Empty,
                // 委外发料单ID
                OutSourceItemBillId = p.OutSourceItemBillId,
                // 委外发料单号
                OutSourceItemBillNo = p.OutSourceItemBillNo,
                /// ERP发运仓号
                ErpWhId = rule.IsSameErpWh ? p.ErpWarehouseId : null,
            })
                .ToDictionary(p => p.Key, p => p.ToList());
            // One SoParam is built per group, and each plan in the group becomes one detail line.
            // The line's RequireQty is the plan's CreateQty and its ShipPlanId is the plan Id.
            soParams.AddRange(soDict.Select(p => new SoParam
            {
                // 单据类型
                OrderType = (int)p.Key.OrderType,
                // 业务类型
                TransactionId = p.Key.TransactionId,
                // 逻辑仓仓库
                WarehouseId = p.Key.WarehouseId,
                // 客户
                StorerCode = p.Key.StorerCode,
                // 供应商
                SupplierId = p.Key.SupplierId,
                /// 时间 
                DeliveryDate = p.Key.DeliveryDate,
                /// 编号
                SaleOrderNo = p.Key.No,
                /// 订单编号
                OrderNo = p.Key.OrderNo,
                IsSameDeliveryDate = rule.IsSameDeliveryDate,
                IsSameOrderNo = rule.IsSameOrderNo,
                IsSameNo = rule.IsSameNo,
                /// 委外发料单ID
                OutSourceItemBillId = p.Key.OutSourceItemBillId,
                /// 委外发料单号
                OutSourceItemBillNo = p.Key.OutSourceItemBillNo,
                /// 工单编号
                IsSameWorkNo = rule.IsSameWorkNo,
                /// 相同ERP工单
                IsSameErpWh = rule.IsSameErpWh,
                /// ERP发运仓号
                ErpWhId = p.Key.ErpWhId,

                SourceType = 2,  //发运单来源
                IsPartShipping = true,  //部分发运
                WorkNo = p.Key.OutSourceItemBillNo,
                SoRequireDtlParams = p.Value.Select(t => new SoRequireDtlParam
                {
                    ItemId = t.ItemId,
                    RequireQty = t.CreateQty,
                    ProjectNo = t.ProjectNo,
                    TaskNo = t.TaskNo,
                    LotCode = t.LotCode,
                    ProductBatch = t.ProductBatch,
                    DeliveryDate = t.DeliveryDate,
                    SoRequireNo = t.No,
                    SoRequireDtlNo = t.LineNo.ToString(),
                    OrderNo = t.OrderNo,
                    ItemExtProp = t.ItemExtProp,
                    ItemExtPropName = t.ItemExtPropName,
                    ShipPlanId = t.Id,
                    ErpKey = t.ErpKey,
                    ErpWarehouseId = t.ErpWarehouseId,
                    ItemManagerName = t.ItemManagerName
                }).ToList(),
            }).ToList());
        }

        /// <summary>
        /// 强制关闭备料计划
        /// </summary>
        /// <param name="dtlIds"></param>
        public virtual void ForceCloseStockPlan(List<double> dtlIds)
        {
            // Rows are matched by OutSourceStockDetailId, not by plan Id. CancelQty is replaced by
            // the row's own NoCreateQty rather than added to, and NoCreateQty itself is left as it
            // is. No state check is made before closing.
            dtlIds.SplitDataExecute(ids => 
            {
                DB.Update<OutSourceStockPlan>()
                    .Set(p => p.State, DeliveryState.CancelComplete)
                    .Set(p => p.CancelQty, s => s.NoCreateQty)
                    .Set(p => p.CreateQty, 0)
                    .Where(p => ids.Contains(p.OutSourceStockDetailId))
                    .Execute();
            });
            
        }
    }
}
