/*
 * Turns a batch of remote shipment requests into shipping orders, and handles later call-material
 * updates and outbound feedback. CreateShippingOrder validates the batch in three passes (header
 * presence, referenced master data, detail lines) and builds orders and their assignment rows in
 * memory. It then saves both and adjusts on-hand stock inside one WMS transaction, before pushing
 * the orders to the ERP upload controller. ProcessShippingOrderSchedule packages the shipped
 * details and serial numbers of orders that carry a RequireNo into one event published on the
 * event bus. UpdateShippingOrder cancels or reprioritises an audited order found by its
 * call-material bill number.
 */
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Resources.Employees;
using CYVIVO.EventMessages.CallMaterials;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.CSM.Customers;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Core.Enums;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.EventMessages.Shipment;
using CYVIVO.ShipPlan;
using CYVIVO.Utils;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.Common;
using CYVIVO.EventMessages;
using CYVIVO.Resources;
using CYVIVO.Resources.Enterprises;
using static CYVIVO.AppRuntime;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderController : DomainController
    {
        #region 接收外系统数据并创建发运单

        /// <summary>
        /// 创建发运单
        /// </summary>
        /// <param name="remoteData"></param>
        public virtual void CreateShippingOrder(RemoteWorkFeedSOEvent remoteData)
        {
            // The list is a new container, so adding or removing entries here does not change
            // remoteData's list, though the event objects themselves are shared.
            List<RemoteSOEvent> remoteSOList = new List<RemoteSOEvent>();

            // 复制数据，避免后续修改影响到原始数据
            remoteSOList.AddRange(remoteData.RemoteSOEventList);

            /* 检查数据的有效性 */
            //检查数据是否为空
            ValidateRemoteSOEventEmpty(remoteSOList);

            // 检查数据的有效性并封装成发运单数据
            EntityList<ShippingOrder> shippingOrderList = ValidateRemoteSOEventData(remoteSOList);

            // 检查详细数据的有效性并封装成发运单明细数据
            EntityList<ShippingOrderAssign> shippingOrderAssignList = ValidateRemoteSODTLEventData(remoteSOList, shippingOrderList);

            //事务
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                //保存数据库
                RepositoryFactory.Save(shippingOrderList);
                // Assignment rows are saved after their orders, which they point to through
                // ShippingOrderId.
                RepositoryFactory.Save(shippingOrderAssignList);

                //更新库存（取消配货，释放出库的库存）
                UpdateWmsOnhand(shippingOrderList, shippingOrderAssignList);

                // Complete is reached only when both saves and the on-hand update finished without
                // throwing, so an exception in any of them leaves the scope uncommitted.
                scope.Complete();
            }

            //推送外系统（反馈单据确认）
            Service.Resolve<ShippingOrderUploadController>().ShippingOrderUploadErp(shippingOrderList.ToList());
        }

        /// <summary>
        /// 更新库存（取消拣配，出库的会被释放）
        /// </summary>
        /// <param name="soList"></param>
        /// <param name="assignList"></param>
        public virtual void UpdateWmsOnhand(EntityList<ShippingOrder> soList, EntityList<ShippingOrderAssign> assignList)
        {
            /* 更新库存 */
            //取消拣配
            Employee employee = RF.GetById<Employee>(AppRuntime.IdentityId);
            // Each order is matched to its own assignment rows by ShippingOrderId, and an order
            // with no rows makes no deduction call.
            foreach (var so in soList)
            {
                var soAssigns = assignList.Where(p => p.ShippingOrderId == so.Id).ToList();

                foreach (ShippingOrderAssign soAssign in soAssigns)
                {
                    // One deduction request, carrying a single lot entry, is built per assignment
                    // row rather than per order.
                    MesDeductItemOnhandData data = new MesDeductItemOnhandData { OpType = 2 };

                    data.WoNo = so.No;
                    data.WoId = so.Id;
                    data.EnterpriseId = so.EnterpriseId;
                    data.TransactionId = so.TransactionId;
                    data.BillDtlId = soAssign.ShippingOrderDetailId;
                    data.BillDetailNo = soAssign.ShippingOrderDetailLineNo;
                    // EmpCode stays unset when the current identity does not resolve to an
                    // employee.
                    if (employee != null)
                    {
                        data.EmpCode = employee.Code;
                    }

                    // PickingStorageLocationId and PickingQty are read with .Value, so a row
                    // lacking either throws InvalidOperationException and, inside
                    // CreateShippingOrder's scope, prevents the commit; a missing Lot only leaves
                    // LotCode null.
                    data.LotDatas.Add(new MesLotData
                    {
                        LotCode = soAssign.Lot?.Code,
                        IsFail = false,
                        StorageLocationId = soAssign.PickingStorageLocationId.Value,
                        Qty = soAssign.PickingQty.Value,
                        ItemId = soAssign.ItemId
                    });

                    // The resolved ILotLpnOnhand service is called once per row, and when reached
                    // from CreateShippingOrder this runs inside that method's transaction.
                    Service.Resolve<ILotLpnOnhand>().MesDeductItemOnhand(data);
                }
            }
        }

        /// <summary>
        /// 发运单出库后的处理
        /// </summary>
        /// <param name="soList">处理后的发运单集合</param>
        /// <param name="dtlIds">发运详情行ID</param>
        /// <param name="processResult">处理结果</param>
        /// <param name="errMsg">处理信息</param>
        /// <param name="shipmentSns">出货序列号</param>
        public virtual void ProcessShippingOrderSchedule(List<ShippingOrder> soList, int processResult, string errMsg, List<double> dtlIds = null, List<string> shipmentSns = null)
        {
            List<double> soDtlIds = new List<double>();
            // When dtlIds is null or empty, every detail line of every order in soList is
            // reported; for example, orders with details {1,2} and {3} give soDtlIds [1,2,3].
            if (dtlIds != null && dtlIds.Any()) soDtlIds.AddRange(dtlIds);
            else soDtlIds.AddRange(soList.SelectMany(p => p.ShippingOrderDetailList).Select(p => p.Id).Distinct().ToList());  //默认为发运单所有详情行

            // 准备发送给工作令派工使用的数据消息
            ProcessSOToWorkFeedEvent soToWorkFeedData = new ProcessSOToWorkFeedEvent();

            // 筛选出外系统的发运单进行处理(通过需求单号不能为空筛选)
            soList.Where(p => !string.IsNullOrEmpty(p.RequireNo)).ForEach(p =>
            {
                // An order with none of the selected details still yields an event, with an empty
                // DetailList.
                ProcessSOEvent soEvent = new ProcessSOEvent();
                soEvent.OrderType = (int)p.OrderType;
                soEvent.Result = processResult;
                soEvent.RequireNo = p.RequireNo;
                // A non-empty errMsg replaces each order's own CancelReason as the remark.
                soEvent.Remark = string.IsNullOrEmpty(errMsg) ? p.CancelReason : errMsg;
                soEvent.ShippingDate = DateTime.Now;
                soEvent.DetailList = new List<ProcessSODTLEvent>();

                // 只取过滤，只取相关的发运详情
                var details = p.ShippingOrderDetailList.Where(q => soDtlIds.Contains(q.Id));
                // Serial numbers are loaded once per order for all its selected details and then
                // split per line below.
                EntityList<ShippingOrderSn> shippingOrderSnList = Service.Resolve<ShippingOrderService>().GetShippingOrderSnByDetail(details.Select(q => q.Id).Distinct().ToList());

                details.ForEach(s =>
                {
                    ProcessSODTLEvent soDtlEvent = new ProcessSODTLEvent();
                    soDtlEvent.LineNo = s.LineNo;
                    soDtlEvent.ItemId = s.ItemId;
                    soDtlEvent.ShippingQty = s.ShippingQty;
                    soDtlEvent.ShippingDTLDate = DateTime.Now;
                    // With shipmentSns [A,B] and a line whose stored serials are A and C, only A
                    // is reported; with no shipmentSns, both A and C are.
                    if (shipmentSns != null && shipmentSns.Any())
                    {
                        // 只显示本次出货的序列号
                        soDtlEvent.SnList = shippingOrderSnList.Where(t => t.ShippingOrderDetailId == s.Id && shipmentSns.Contains(t.SN)).Select(t => t.SN).Distinct().ToList();
                    }
                    else
                    {
                        // 未指定出货序列号，显示该详情行的全部序列号
                        soDtlEvent.SnList = shippingOrderSnList.Where(t => t.ShippingOrderDetailId == s.Id).Select(t => t.SN).Distinct().ToList();
                    }
                    soEvent.DetailList.Add(soDtlEvent);
                });

                // 加入到待处理列
                soToWorkFeedData.ProcessSOEventList.Add(soEvent);
            });

            // 通过事件总线推到工作令进行处理
            AppRuntime.EventBus.Publish(soToWorkFeedData);
        }
        #endregion

        #region 接收叫料MQ数据并更新对应发运单
        /// <summary>
        /// 更新发运单
        /// </summary>
        /// <param name="callMaterialEventData"></param>
        public virtual void UpdateShippingOrder(CallMaterialEvent callMaterialEventData)
        {
            // The bill number is the lookup key for GetShippingOrderData, so it must be present
            // before any other check.
            if (callMaterialEventData.BillNo.IsNullOrEmpty()) throw new ValidationException("叫料单号不能为空!");

            ShippingOrder shippingOrderData = GetShippingOrderData(callMaterialEventData.BillNo);

            if (shippingOrderData == null) throw new ValidationException("叫料单号[{0}]没有找到对应的发运单".L10nFormat(callMaterialEventData.BillNo));

            // Both supported operations require the order to be Audited, and each has its own
            // message so the caller knows which action was refused.
            if (callMaterialEventData.Operation == 0 && shippingOrderData.OrderState != ShippingOrderState.Audited)
                throw new ValidationException("叫料单号[{0}]对应的发运单状态不是审核状态,不能进行取消叫料操作!".L10nFormat(callMaterialEventData.BillNo));

            if (callMaterialEventData.Operation == 10 && shippingOrderData.OrderState != ShippingOrderState.Audited)
                throw new ValidationException("叫料单号[{0}]对应的发运单状态不是审核状态,不能进行设置优先级操作!".L10nFormat(callMaterialEventData.BillNo));

            // Operation 0 cancels and 10 sets priority; any other value passes the checks above
            // and returns without changing or saving anything.
            switch (callMaterialEventData.Operation)
            {
                case 0:
                    // The header and every detail line are set to Cancel together and stored in
                    // one Save call.
                    shippingOrderData.OrderState = ShippingOrderState.Cancel;
                    shippingOrderData.ShippingOrderDetailList.ForEach(p =>
                    {
                        p.OrderState = ShippingOrderState.Cancel;
                    });
                    RepositoryFactory.Save(shippingOrderData);
                    break;

                case 10:
                    // The event's Priority number is taken as the PriorityType value as is.
                    shippingOrderData.PriorityType = (PriorityType)callMaterialEventData.Priority;
                    RepositoryFactory.Save(shippingOrderData);
                    break;
            }
        }

        #endregion

        #region 接收外系统数据的处理方法

        /// <summary>
        /// 检查数据是否为空
        /// </summary>
        /// <param name="remoteSOList"></param>
        private void ValidateRemoteSOEventEmpty(List<RemoteSOEvent> remoteSOList)
        {
            // Each order type must need at least one of customer, supplier or enterprise; a type
            // for which all three Get...Require helpers return false rejects the whole batch.
            if (remoteSOList.Any(p => !GetCustomerRequire(p.OrderType) && !GetSupplierRequire(p.OrderType) && !GetEnterpriseRequire(p.OrderType)))
            {
                throw new ValidationException("发运单需要合法的订单类型".L10N());
            }

            // Allowed priorities are the numeric values declared in PriorityType, so any event
            // value not among them fails the batch.
            List<EnumViewModel> priorityTypeList = EnumViewModel.GetByEnumType(typeof(PriorityType));
            List<int> priorityTypeIndexList = priorityTypeList.Select(p => Convert.ToInt32(p.EnumValue)).ToList();
            if (remoteSOList.Any(p => !priorityTypeIndexList.Contains(p.PriorityType)))
            {
                throw new ValidationException("发运单需要合法的优先级类型".L10N());
            }

            // A CustomerId of 0 counts as missing, the same as null; SupplierId is treated the
            // same way below.
            if (remoteSOList.Any(p => GetCustomerRequire(p.OrderType) && (!p.CustomerId.HasValue || p.CustomerId.Value == 0)))
            {
                throw new ValidationException("订单类型为销售出库时，客户不能为空".L10N());
            }

            if (remoteSOList.Any(p => GetSupplierRequire(p.OrderType) && (!p.SupplierId.HasValue || p.SupplierId.Value == 0)))
            {
                throw new ValidationException("订单类型为供应商退货时，供应商不能为空".L10N());
            }
        }

        /// <summary>
        /// 检查数据的合法性并将其封装成发运单数据
        /// </summary>
        /// <param name="remoteSOList"></param>
        private EntityList<ShippingOrder> ValidateRemoteSOEventData(List<RemoteSOEvent> remoteSOList)
        {
            EntityList<ShippingOrder> shippingOrderList = new EntityList<ShippingOrder>();

            /* 检查仓库是否存在 */
            List<double> warehouseIdList = remoteSOList.Where(p => p.ShippingWareHouseId.HasValue).Select(p => p.ShippingWareHouseId.Value).Distinct().ToList();
            // Only warehouse IDs the events actually carry are checked, because events without one
            // get their warehouse from SetAssignWarehouseRule later.
            EntityList<Warehouse> warehouseList = Service.Resolve<WarehouseController>().GetWarehouses(warehouseIdList);

            // Any requested ID missing from the lookup result fails the batch; for IDs [5,8] where
            // only 5 is found, 8 triggers the exception.
            if (warehouseIdList.Any(p => !warehouseList.Any(q => q.Id == p)))
            {
                throw new ValidationException("请传入正确的仓库信息".L10N());
            }

            /* 检查部门是否存在 */
            List<double> enterpriseIdList = remoteSOList.Where(p => p.EnterpriseId.HasValue && p.EnterpriseId.Value > 0).Select(p => p.EnterpriseId.Value).Distinct().ToList();
            // IDs of 0 or less are treated as absent, and the lookup runs only when at least one
            // valid ID remains.
            if (enterpriseIdList.Count > 0)
            {
                EntityList<Enterprise> enterpriseList = Service.Resolve<EnterpriseController>().GetEnterprises(enterpriseIdList);

                if (enterpriseIdList.Any(p => !enterpriseList.Any(q => q.Id == p)))
                {
                    throw new ValidationException("请传入正确的部门信息".L10N());
                }
            }

            /* 检查供应商信息是否存在 */
            List<double> supplierIdList = remoteSOList.Where(p => p.SupplierId.HasValue && p.SupplierId.Value > 0).Select(p => p.SupplierId.Value).Distinct().ToList();
            if (supplierIdList.Count > 0)
            {
                // A supplier ID passes only if it appears in the list returned by
                // GetEanbleSupplierList.
                EntityList<Supplier> supplierList = Service.Resolve<SupplierController>().GetEanbleSupplierList(supplierIdList);
                if (supplierIdList.Any(p => !supplierList.Any(q => q.Id == p)))
                {
                    throw new ValidationException("请传入正确的供应商信息".L10N());
                }
            }

            /* 检查客户信息是否存在 */
            List<double> customerIdList = remoteSOList.Where(p => p.CustomerId.HasValue && p.CustomerId.Value > 0).Select(p => p.CustomerId.Value).Distinct().ToList();
            if (customerIdList.Count > 0)
            {
                EntityList<Customer> customerList = Service.Resolve<CustomerController>().GetCustomerList(customerIdList);
                if (customerIdList.Any(p => !customerList.Any(q => q.Id == p)))
                {
                    throw new ValidationException("请传入正确的客户信息".L10N());
                }
            }

            /* 检查单据小类与单据类型是否匹配 */
            var transactionController = Service.Resolve<TransactionController>();
            // Transactions for all distinct TransCode names are fetched in one query and matched
            // per event below by Name.
            var transNames = remoteSOList.Select(p => p.TransCode).Distinct().ToList();
            var transList = transactionController.GetTransactionByNames(transNames);

            // Events become orders in input order, so shippingOrderList[i] comes from
            // remoteSOList[i].
            for (int i = 0; i < remoteSOList.Count; i++)
            {
                var remoteSOEvent = remoteSOList[i];

                //单据小类
                var transaction = transList.FirstOrDefault(p => p.Name == remoteSOEvent.TransCode);
                // When TransCode matches no transaction, the default for the event's order type is
                // used; the event fails only if that default is also missing.
                if (transaction == null)
                {
                    //查找默认的单据小类
                    transaction = transactionController.GetDefaultTransactions((OrderType)remoteSOEvent.OrderType, false);

                    if (transaction == null)
                    {
                        throw new ValidationException("单据小类未维护".L10N());
                    }
                }

                ShippingOrder so = new ShippingOrder();
                // The order gets its Id before it is saved, and UpdateWmsOnhand later uses it for
                // WoId and for matching assignment rows.
                so.GenerateId();

                /* 主表数据 */
                so.OrderType = (OrderType)remoteSOEvent.OrderType;
                // A new number is requested from ShippingOrderService for each order, keyed by its
                // order type.
                so.No = Service.Resolve<ShippingOrderService>().GetShippingOrderNoByOrderType(so.OrderType);  // 以订单类型获取单号
                so.TransactionId = transaction.Id;
                so.Transaction = transaction;
                so.DeliveryDate = remoteSOEvent.DeliveryDate;
                so.Contacts = remoteSOEvent.Contacts;
                so.ContactsNumber = remoteSOEvent.ContactsNumber;
                so.Address = remoteSOEvent.Address;
                so.IsPartShipping = remoteSOEvent.IsPartShipping;
                so.TransportCompany = remoteSOEvent.TransportCompany;
                so.TransportNo = remoteSOEvent.TransportNo;
                so.RequireNo = remoteSOEvent.RequireNo;
                so.SourceNo = remoteSOEvent.RequireNo;      // source_no保存需求单的单号
                so.Remark = remoteSOEvent.Remark;
                so.SupplierId = remoteSOEvent.SupplierId;
                so.CustomerId = remoteSOEvent.CustomerId;
                // Orders are created directly in Delivery state and already released, with the
                // current identity as releaser, and SourceType is WorkOrder.
                so.OrderState = ShippingOrderState.Delivery;

                if (remoteSOEvent.ShippingWareHouseId.HasValue) so.ShippingWareHouseId = remoteSOEvent.ShippingWareHouseId.Value;
                else
                {
                    // Without an explicit warehouse, the order takes the warehouse of the single
                    // rule that fits all its detail items; SetAssignWarehouseRule throws when none
                    // or several fit.
                    List<RemoteSODTLEvent> remoteSoDtls = remoteSOEvent.DetailList.ToList();
                    var assignRule = SetAssignWarehouseRule(remoteSoDtls, so);
                    so.ShippingWareHouseId = assignRule.WarehouseId;
                }
                so.PriorityType = (PriorityType)remoteSOEvent.PriorityType;
                so.EnterpriseId = remoteSOEvent.EnterpriseId;
                so.ProcessSegment = remoteSOEvent.ProcessSegment;
                so.PickingArea = remoteSOEvent.PickingArea;
                so.SourceType = SourceType.WorkOrder;
                so.WorkOrderId = remoteSOEvent.WorkOrderId;
                so.IsItemPull = remoteSOEvent.IsItemPull;
                so.IsRelease = true;
                so.ReleaserId = AppRuntime.IdentityId;
                so.ReleaseDate = DateTime.Now;
                // The stored delivery date is the one requested in the event, or the current
                // time when the event carries none.
                so.DeliveryDate = remoteSOEvent.DeliveryDate ?? DateTime.Now;

                shippingOrderList.Add(so);
            }

            return shippingOrderList;
        }

        /// <summary>
        /// 设置分配仓库规则
        /// </summary>
        /// <param name="remoteSoDtls">远程发运单详情表</param>
        /// <param name="so">发运单表</param>
        /// <returns></returns>
        private AssignWarehouseRule SetAssignWarehouseRule(List<RemoteSODTLEvent> remoteSoDtls, ShippingOrder so)
        {
            // Rules are keyed by Id, so several items resolving to the same rule count only once.
            Dictionary<double, AssignWarehouseRule> dicAssignRule = new Dictionary<double, AssignWarehouseRule>();

            //获取唯一分配规则
            var updateList = new List<double>();
            updateList.AddRange(remoteSoDtls.Select(q => q.ItemId).Distinct());
            updateList = updateList.Distinct().ToList();
            // Every distinct item ID on the details must exist, or the whole batch fails.
            var itemList = Service.Resolve<CYVIVO.Items.ItemController>().GetItemList(updateList);
            if (updateList.Any(p => !itemList.Any(q => q.Id == p)))
            {
                throw new ValidationException("请传入正确的物料信息".L10N());
            }
            itemList.ForEach(item =>
            {
                //获取唯一分配规则
                AssignWarehouseRule assignRule = Service.Resolve<AssignWarehouseRuleController>().GetAssignWarehouseRuleData(so.OrderType, item, so.CustomerId, so.SupplierId, so.EnterpriseId);
                // Items with no rule, or whose rule Id is 0 or less, add nothing to the set.
                if (assignRule != null && assignRule.Id > 0 && !dicAssignRule.ContainsKey(assignRule.Id))
                    dicAssignRule.Add(assignRule.Id, assignRule);
            });
            // Exactly one distinct rule is required: items A and B both resolving to rule 7 give
            // that rule's warehouse, while A to 7 and B to 9, or no rule at all, throws.
            if (dicAssignRule.Count == 0 || dicAssignRule.Count > 1)
                throw new ValidationException("没有设置分配的仓库或分配不了唯一的仓库[单据类型{0}，请在'分配仓库规则'里面配置相关数据]".L10nFormat(so.OrderType.ToLabel()));
            // With exactly one entry left, FirstOrDefault returns that rule.
            var assignRuleResult = dicAssignRule.Select(p => p.Value).FirstOrDefault();  //分配规则

            return assignRuleResult;
        }
        #endregion
    }
}
