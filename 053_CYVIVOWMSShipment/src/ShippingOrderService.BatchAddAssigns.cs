/*
 * Turns selected on-hand stock rows into manual shipping order assign records. It also backs the
 * batch-assign screen, which lists stock for one detail line, checks the chosen quantities and
 * saves them. Both creation paths number new assigns by continuing from the highest existing
 * assign number on the order, and both copy two item attributes from the item list. Validation and
 * saving are separate methods, and BatchSaveSoAssignData does not call the checks, so they run
 * only when a caller invokes ValidationBatchAddSoAssignData first. The rest computes allow-out
 * quantities through the transaction function, warehouse extension and item extension services,
 * picks the number rule for new order numbers, and hands simple queries and updates to the DAOs
 * set in the constructor.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Enums;
using CYVIVO.Data.Transaction;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Transactions;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Shipment.Configs;
using CYVIVO.WMS.Shipment.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Services;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Warehouses;
using CYVIVO.EventMessages;
using System.Data;
using CYVIVO.Data;
using CYVIVO.Items;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderService : DomainService
    {
        #region 创建分配

        /// <summary>
        /// Builds one manual assign per selected stock row and ties each to the detail line whose
        /// item, extension props, project and task match. It saves them unless isSave is false, and
        /// returns the new list either way.
        /// </summary>
        public virtual EntityList<ShippingOrderAssign> CreateSoAssignData(ShippingOrder so, List<SelectOnhandViewModel> models, EntityList<ShippingOrderDetail> soDtls, bool isSave = true)
        {
            // Existing AssignIds are read as one leading letter followed by an integer, and
            // int.Parse throws on any other form. Example: D1 and D3 give 3, so this call creates
            // D4, D5 and so on; an order with no assigns starts at D1.
            var maxAssignNo = so.ShippingOrderAssignList.Count > 0 ? so.ShippingOrderAssignList.Max(c => int.Parse(c.AssignId.Substring(1, c.AssignId.Length - 1))) : 0;
            var startAssignNo = maxAssignNo;

            var soAssigns = new EntityList<ShippingOrderAssign>();

            // 机种特殊属性
            var itemIds = models.Select(s => s.ItemId).Distinct().ToList();
            // Items are grouped by Id and the first of each group is kept, so a repeated item id
            // cannot make ToDictionary throw on a duplicate key.
            var dics = ServiceResolver.Resolve<ItemController>().GetItemList(itemIds).GroupBy(s => s.Id)
                .ToDictionary(s => s.Key, p => p.FirstOrDefault());

            foreach (var assign in models)
            {
                var projectNo = assign.ProjectNo;
                // A project or task of "*" on the stock row is matched against an empty value on
                // the detail line. The assign itself still stores the row's original value.
                if (projectNo == "*") projectNo = "";
                var taskNo = assign.TaskNo;
                if (taskNo == "*") taskNo = "";
                // The first matching detail line is used; with no match the assign gets detail id
                // 0.
                var doDtl = soDtls.FirstOrDefault(t => t.ItemId == assign.ItemId && t.ItemExtProp == assign.ItemExtProp && t.ItemExtPropName == assign.ItemExtPropName
                    && t.AppointProject == projectNo && t.AppointTaskNo == taskNo);
                var newSoAssign = new ShippingOrderAssign
                {
                    ShippingOrderDetailId = doDtl?.Id ?? 0,
                    AssignId = "D" + ((startAssignNo + 1).ToString()).Trim(),
                    AssignQty = assign.ExpectQty ?? 0,
                    ItemId = assign.ItemId,
                    ItemExtPropName = assign.ItemExtPropName,
                    ItemExtProp = assign.ItemExtProp,
                    LotId = assign.LotId,
                    LotLpnOnhandId = assign.OnhandId,
                    StorerCode = assign.StorerCode,
                    Lpn = assign.Lpn,
                    ProjectNo = assign.ProjectNo,
                    TaskNo = assign.TaskNo,
                    OnhandState = assign.OnhandState,
                    SourceStorageLocationId = assign.StorageLocationId,
                    IsManual = true,
                    ShippingOrderId = so.Id,
                    TargetStorageLocationId = assign.ToStorageLocationId,
                    TargetLpn = assign.ToLpn
                };
                Item itemInfo;
                // Items missing from the lookup leave the two attributes at their defaults on the
                // new assign.
                if (dics.TryGetValue(assign.ItemId, out itemInfo))
                {
                    newSoAssign.FEvtatroYxqx = itemInfo.FEvtatroYxqx;
                    newSoAssign.FEvtatroZczh1 = itemInfo.FEvtatroZczh1;
                }
                soAssigns.Add(newSoAssign);
                // The counter is incremented only after the id is built, so ids within one call
                // are consecutive and do not repeat.
                startAssignNo++;
            }

            // With isSave false the caller receives unsaved entities and must save them itself.
            if (soAssigns.Any() & isSave)
            {
                RF.Save(soAssigns);
            }

            return soAssigns;
        }

        /// <summary>
        ///  加载出库任务的库存查询
        /// </summary>
        /// <param name="critreia"></param>
        /// <returns></returns>
        public virtual EntityList<BatchAddSoAssignViewModel> GetBatchAddSoAssignViewModels(BatchAddSoAssignCritreia critreia)
        {
            // A chosen detail line is required because its id is stamped on every returned row as
            // SoDetailId.
            if (critreia == null || critreia.SoDtlId <= 0)
            {
                throw new ValidationException("明细行号必须选择,才能点查询".L10N());
            }

            var models = new EntityList<BatchAddSoAssignViewModel>();
            // The criteria object is reused as the on-hand query filter; if it is not a
            // SelectOnhandCritreia, the as-cast yields null and that null is passed on.
            var searCriteria = critreia as SelectOnhandCritreia;
            var onhands = GetLotLpnOnhands(searCriteria);
            // No stock returns an empty list whose total count is never set.
            if (!onhands.Any())
            {
                return models;
            }
            foreach (var onhand in onhands)
            {
                models.Add(new BatchAddSoAssignViewModel
                {
                    AvailableQty = onhand.AvailableQty,
                    ItemId = onhand.ItemId,
                    ItemCode = onhand.ItemCode,
                    ItemName = onhand.ItemName,
                    ItemExtProp = onhand.ItemExtProp,
                    ItemExtPropName = onhand.ItemExtPropName,
                    ItemUnitName = onhand.ItemUnit,
                    StorageLocationId = onhand.StorageLocationId,
                    LocCode = onhand.StorageLocationCode,
                    Lpn = onhand.Lpn,
                    LotId = onhand.LotId,
                    LotCode = onhand.LotCode,
                    ItemSpecificationModel = onhand.ItemSpecificationModel,
                    OnhandState = onhand.State,
                    StorerCode = onhand.StorerCode,
                    ProjectNo = onhand.ProjectNo,
                    TaskNo = onhand.TaskNo,
                    LotAtt01 = onhand.LotAtt01,
                    LotAtt02 = onhand.LotAtt02,
                    LotAtt03 = onhand.LotAtt03,
                    LotAtt04 = onhand.LotAtt04,
                    LotAtt05 = onhand.LotAtt05,
                    LotAtt08 = onhand.LotAtt08,
                    LotAtt09 = onhand.LotAtt09,
                    Qty = onhand.Qty,
                    AllottedQty = onhand.AllottedQty,
                    FreezingQty = onhand.FreezingQty,
                    CreateBy = onhand.CreateByName,
                    CreateDate = onhand.CreateDate,
                    UpdateBy = onhand.UpdateByName,
                    UpdateDate = onhand.UpdateDate,
                    OnhandId = onhand.Id,
                    SoDetailId = critreia.SoDtlId,
                });
            }
            var lotCodes = models.Select(t => t.LotCode).Distinct();
            if (lotCodes.Any())
            {
                // Receipt details are fetched once for all distinct lot codes rather than per row.
                // Each row then takes the order number of the first receipt detail whose Lot
                // equals its LotCode, and keeps none if nothing matches.
                var dtls = ServiceResolver.Resolve<IReceipt>().GetAsnDetailByBatchNo(lotCodes.ToArray());
                models.ForEach(t =>
                {
                    var model = dtls.Where(x => x.Lot == t.LotCode).FirstOrDefault();
                    if (model != null)
                    {
                        t.OrderNo = model.OrderNo;
                    }
                });
            }
            // A positive TotalCount from the query is reported as the total, so paging shows the
            // full size. When it is 0, the number of rows loaded is used instead.
            models.SetTotalCount(onhands.TotalCount > 0 ? onhands.TotalCount : onhands.Count);
            return models;
        }

        /// <summary>
        /// 验证分配库存的数据
        /// </summary>
        /// <param name="so"></param>
        /// <param name="models"></param>
        public virtual void ValidationBatchAddSoAssignData(ShippingOrder so, List<BatchAddSoAssignViewModel> models)
        {
            // Rejects an empty selection before any lookups run.
            if (models == null || !models.Any())
            {
                throw new ValidationException("未选择库存数据".L10N());
            }
            //获取数据到内存处理
            var soDltIs = models.Select(p => p.SoDetailId).Distinct().ToList();

            // Existing assigns are loaded for every detail id in the batch, but only the first
            // id's detail line is loaded and checked against its ordered quantity below.
            var soAssigns = GetShippingOrderAssigns(soDltIs);
            var soDtl = RF.GetById<ShippingOrderDetail>(soDltIs.FirstOrDefault());
            var onIs = models.Select(p => p.OnhandId).Distinct().ToList();
            // On-hand rows for all distinct ids are loaded in one call, so the per-row check works
            // in memory.
            var onhands = ServiceResolver.Resolve<InvOnhandController>().GetLotLpnOnhands(onIs, new EagerLoadOptions().LoadWithViewProperty());
            models.ForEach(t =>
            {
                var onhand = onhands.FirstOrDefault(s => s.Id == t.OnhandId);
                // A row whose on-hand record is not found counts as 0 available, so any positive
                // quantity fails, while a null ExpectQty compares false and passes. Example:
                // ExpectQty 5 with 3 available throws on that row and stops the check.
                if (t.ExpectQty > (onhand?.AvailableQty ?? 0))
                {
                    throw new ValidationException("分配数:[{0}]大于库存可用数:[{1}]".L10nFormat(t.ExpectQty, onhand?.AvailableQty ?? 0));
                }
            });

            //订单明细的数量无法大于所有库存关联的数量
            if (soDtl != null)
            {
                // Sums the quantities of assigns already stored for this detail; rows in the
                // current batch are not stored yet, so they are summed separately below.
                var eapectQty = soAssigns.Where(s => s.ShippingOrderDetailId == soDtl.Id).Sum(s => s.AssignQty);
                // This blocks the batch once the detail line is already fully assigned. Example:
                // ordered 10 with 10 already assigned gives 0, which is rejected. The new
                // quantities in this batch must also fit within the quantity still open.
                if ((soDtl.ExpectQty - eapectQty) <= 0)
                {
                    throw new ValidationException("明细的订货数:[{0}]-关联的订单分配明细的分配数汇总:[{1}] <= 0".L10nFormat(soDtl.ExpectQty, eapectQty));
                }
                var batchQty = models.Where(p => p.SoDetailId == soDtl.Id).Sum(p => p.ExpectQty ?? 0);
                // Example: ordered 10 with 6 assigned leaves 4 open. Batch rows of 3 and 2 sum to
                // 5 and are rejected, while 3 and 1 pass. Null quantities count as 0 in the sum.
                if (batchQty > soDtl.ExpectQty - eapectQty)
                {
                    throw new ValidationException("分配数汇总:[{0}]大于明细剩余可分配数:[{1}]".L10nFormat(batchQty, soDtl.ExpectQty - eapectQty));
                }
            }
            var locIds = models.Select(p => p.StorageLocationId).Distinct().ToList();
            var locs = ServiceResolver.Resolve<WarehouseController>().GetStorageLocations(locIds, new EagerLoadOptions().LoadWithViewProperty());
            // A single source location flagged with an out lock or a count lock rejects the whole
            // batch.
            if (locs.Any(t => t.IsOutLock || t.IsCountLock))
            {
                throw new ValidationException("库存库位的勾选了出库锁或盘点锁数据".L10N());
            }

        }

        public virtual void BatchSaveSoAssignData(ShippingOrder so, List<BatchAddSoAssignViewModel> models)
        {
            // Runs the save inside a transaction scope on the WMS database. If BatchSaveSoAssigns
            // throws, Complete is skipped, so the scope is disposed without being completed.
            using (var scope = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                BatchSaveSoAssigns(so, models);
                scope.Complete();
            }
        }

        /// <summary>
        /// Unlike CreateSoAssignData, each assign takes its detail id straight from the view model
        /// and the result is always saved. No quantity or lock checks happen here.
        /// </summary>
        private void BatchSaveSoAssigns(ShippingOrder so, List<BatchAddSoAssignViewModel> models)
        {
            // The order is reloaded by id, so numbering continues from the assigns stored for it
            // rather than from the list carried by the passed object.
            var _so = RF.GetById<ShippingOrder>(so.Id);
            // Same parse rule as in CreateSoAssignData: an id like D12 yields 12, and a
            // non-numeric tail throws.
            var maxAssignNo = _so.ShippingOrderAssignList.Count > 0 ? _so.ShippingOrderAssignList.Max(c => int.Parse(c.AssignId.Substring(1, c.AssignId.Length - 1))) : 0;
            var startAssignNo = maxAssignNo;

            // 机种特殊属性
            var itemIds = models.Select(s => s.ItemId).Distinct().ToList();
            var dics = ServiceResolver.Resolve<ItemController>().GetItemList(itemIds).GroupBy(s => s.Id)
                .ToDictionary(s => s.Key, p => p.FirstOrDefault());

            var soAssigns = new EntityList<ShippingOrderAssign>();
            foreach (var assign in models)
            {
                var newSoAssign = new ShippingOrderAssign
                {
                    ShippingOrderDetailId = assign.SoDetailId,
                    AssignId = "D" + ((startAssignNo + 1).ToString()).Trim(),
                    AssignQty = assign.ExpectQty ?? 0,
                    ItemId = assign.ItemId,
                    ItemExtPropName = assign.ItemExtPropName,
                    ItemExtProp = assign.ItemExtProp,
                    LotId = assign.LotId,
                    LotLpnOnhandId = assign.OnhandId,
                    StorerCode = assign.StorerCode,
                    Lpn = assign.Lpn,
                    ProjectNo = assign.ProjectNo,
                    TaskNo = assign.TaskNo,
                    OnhandState = assign.OnhandState,
                    SourceStorageLocationId = assign.StorageLocationId,
                    IsManual = true,
                    TargetStorageLocationId = assign.ToStorageLocationId,
                    TargetLpn = assign.ToLpn,
                    ShippingOrderId = so.Id
                };
                Item itemInfo;
                if (dics.TryGetValue(assign.ItemId, out itemInfo))
                {
                    newSoAssign.FEvtatroYxqx = itemInfo.FEvtatroYxqx;
                    newSoAssign.FEvtatroZczh1 = itemInfo.FEvtatroZczh1;
                }
                soAssigns.Add(newSoAssign);
                startAssignNo++;
            }

            // The save runs only when at least one row was given.
            if (soAssigns.Any())
            {
                RF.Save(soAssigns);
            }

        }
        #endregion

        /// <summary>
        /// 获取单个物料的允许出库数
        /// </summary>
        public virtual decimal GetAllowOutQty(OrderType orderType, double wareHouseId, double itemId, decimal expectQty)
        {
            // Wraps the single item in a one-entry list so it goes through the batch calculation,
            // then reads OutQty back from that same entry.
            var allowOutQtyData = new AllowOutQtyData { ItemId = itemId, Qty = expectQty };
            var allowOutQtyDatas = new List<AllowOutQtyData> { allowOutQtyData };
            GetAllowOutQtys(orderType, wareHouseId, allowOutQtyDatas);
            // When either allow-out flag is off, OutQty is whatever the newly constructed
            // AllowOutQtyData held.
            return allowOutQtyDatas.First().OutQty;
        }

        /// <summary>
        /// 计算允许出库数
        /// </summary>
        public virtual void GetAllowOutQtys(OrderType orderType, double wareHouseId, List<AllowOutQtyData> allowOutQtyDatas)
        {
            // The calculation runs only when both the transaction function for the order type and
            // the warehouse extension allow it. Otherwise the entries are returned untouched.
            var function = ServiceResolver.Resolve<TransactionController>().GetFunctionByType(orderType);
            if (!function.IsAllowOut)
            {
                return;
            }
            var wareHouseExt = ServiceResolver.Resolve<WareHouseExtController>().GetWareHouseExt(wareHouseId);
            if (!wareHouseExt.IsAllowOut)
            {
                return;
            }
            // The caller's list is passed in, and results are read back from those same entries
            // since this method returns nothing.
            ServiceResolver.Resolve<ItemExtController>().GetAllowOutQtyDatas(wareHouseId, allowOutQtyDatas, false);
        }

        /// <summary>
        /// 根据发运单明细获取允许出库数
        /// </summary>
        public virtual List<AllowOutQtyData> GetAllowOutQtyDatas(double whId, OrderType orderType, List<double> soDtlIds)
        {
            var soDtls = ServiceResolver.Resolve<ShippingOrderService>().GetShippingOrderDetailList(soDtlIds, null);
            var allowOutQtyDatas = new List<AllowOutQtyData>();
            foreach (var soDtl in soDtls)
            {
                // SourceId keeps the detail id so each result can be matched back to its line. The
                // requested quantity is the line's ordered quantity.
                var allowOutQtyData = new AllowOutQtyData { ItemId = soDtl.ItemId, Qty = soDtl.ExpectQty, SourceId = soDtl.Id };
                allowOutQtyDatas.Add(allowOutQtyData);
            }
            GetAllowOutQtys(orderType, whId, allowOutQtyDatas);
            return allowOutQtyDatas;
        }

        /// <summary>
        /// 根据发运单明细Id更新发运单状态
        /// </summary>
        public virtual void UpdateShippingOrderStateByDtlIds(List<double> soDtlIds)
        {
            // Orders are loaded with their detail lists eager-loaded before
            // UpdateShippingOrderState runs on them.
            var elo = new EagerLoadOptions();
            elo.LoadWith(ShippingOrder.ShippingOrderDetailListProperty);
            var sos = ServiceResolver.Resolve<ShippingOrderService>().GetShippingOrdersByDetail(soDtlIds, elo);
            UpdateShippingOrderState(sos.ToList());
            // The state is computed outside the transaction; only the save of the updated orders
            // runs inside the WMS scope.
            using (var scope = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                RF.Save(sos);
                scope.Complete();
            }
        }

        /// <summary>
        /// Stores the DAOs in the fields that the one-line query and update methods below delegate
        /// to.
        /// </summary>
        public ShippingOrderService(ShippingOrderDao shippingOrderDao, ShippingOrderDetailDao shippingOrderDetailDao,
            ShippingOrderSnDao shippingOrderSnDao, ShippingOrderAssignDao shippingOrderAssignDao,
            ShippingOrderRequireDetailDao shippingOrderRequireDetailDao, ShippingOqcInspectionDao shippingOrderInspectionDao
            )
        {
            _soDao = shippingOrderDao;
            _soDtlDao = shippingOrderDetailDao;
            _soSnDao = shippingOrderSnDao;
            _soAssignDao = shippingOrderAssignDao;
            _requireDao = shippingOrderRequireDetailDao;
            _oqcInspDao = shippingOrderInspectionDao;
        }

        /// <summary>
        /// These three calls pass straight through to the shipping order DAO.
        /// </summary>
        public virtual bool CheckIsPickByPackage(string soNo) { return _soDao.CheckIsPickByPackage(soNo); }

        public virtual int GetIsPartShipping(List<double> soIds) { return _soDao.GetIsPartShipping(soIds); }

        public virtual ShippingOrderState GetSoState(double soId) { return _soDao.GetSoState(soId); }
        /// <summary>
        /// 根据Id查询发运单
        /// </summary>
        /// <param name="shippingOrderId"></param>
        /// <returns></returns>
        public virtual ShippingOrder GetShippingOrder(double shippingOrderId, EagerLoadOptions elo = null) => _soDao.GetShippingOrder(shippingOrderId, elo);

        /// <summary>
        /// 根据单号查询发运单
        /// </summary>
        /// <param name="shippingOrderNo">发运单No</param>
        /// <returns></returns>
        public virtual ShippingOrder GetShippingOrder(string shippingOrderNo, EagerLoadOptions elo = null) => _soDao.GetShippingOrder(shippingOrderNo, elo);

        /// <summary>
        /// 通过单头查询发运单
        /// </summary>
        /// <param name="noList"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrder> GetShippingOrders(List<string> noList, EagerLoadOptions elo = null) => _soDao.GetShippingOrders(noList, elo);

        /// <summary>
        /// 根据发运单Id查询发运单
        /// </summary>
        /// <param name="shippingOrderIdList">发运单Id集合</param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrder> GetShippingOrders(List<double> shippingOrderIdList, EagerLoadOptions elo = null) => _soDao.GetShippingOrders(shippingOrderIdList, elo);
        /// <summary>
        /// 根据套料货品查询发运单
        /// </summary>
        /// <param name="shippingOrderIdList"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrder> GetShippingSuiteOrders(List<double> shippingOrderIdList, EagerLoadOptions elo = null) => _soDao.GetShippingSuiteOrders(shippingOrderIdList, elo);

        /// <summary>
        /// 根据发运单明细Id查询发运单
        /// </summary>
        /// <param name="shippingOrderDetailIdList">发运单明细Id集合</param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrder> GetShippingOrdersByDetail(List<double> shippingOrderDetailIdList, EagerLoadOptions elo = null) => _soDao.GetShippingOrdersByDetail(shippingOrderDetailIdList, elo);

        /// <summary>
        /// 根据发货单分配单ID查询发运单
        /// </summary>
        /// <param name="shippingAssignIdList"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrder> GetShippingOrdersByAssign(List<double> shippingAssignIdList, EagerLoadOptions elo = null) => _soDao.GetShippingOrdersByAssign(shippingAssignIdList, elo);

        /// <summary>
        /// 根据仓库Id查询发运单
        /// </summary>
        /// <param name="warehouseId">仓储Id</param>
        public virtual EntityList<ShippingOrder> GetShippingOrderByWarehouses(double warehouseId) => _soDao.GetShippingOrderByWarehouses(warehouseId);

        /// <summary>
        /// 根据需求单号查询发运单
        /// </summary>
        /// <param name="reqNos"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrder> GetShippingOrderByRequireNos(List<string> reqNos) => _soDao.GetShippingOrderByRequireNos(reqNos);

        /// <summary>
        /// The same DAO criteria query serves both ShippingOrder and SaleOutSO, differing only in
        /// the entity type requested.
        /// </summary>
        public virtual EntityList<ShippingOrder> GetShippingOrderForCriter(ShippingOrderCriteria criteria) => _soDao.GetShippingOrderForCriter<ShippingOrder>(criteria);

        public virtual EntityList<SaleOutSO> GetSaleOutSOForCriter(ShippingOrderCriteria criteria) => _soDao.GetShippingOrderForCriter<SaleOutSO>(criteria);

        public virtual EntityList<ShippingOrder> GetShippingOrderForKitting(ShippingOrderKittingCriteria criteria) => _soDao.GetShippingOrderForKitting(criteria);

        public virtual ShippingOrderNoConfigValue GetShippingOrderNumberRule()
        {
            // Throws when no config exists or it carries no rule, which stops order number
            // generation below.
            var shippingOrderNoRuleConfigValue = ConfigService.GetConfig(new ShippingOrderNoConfig(), typeof(ShippingOrder));

            if (shippingOrderNoRuleConfigValue == null || shippingOrderNoRuleConfigValue.ShippingOrderNoRule == null)
                throw new ValidationException("未找到发运单号生成规则,请检查规则配置".L10N());

            return shippingOrderNoRuleConfigValue;
        }
        /// <summary>
        /// 根据订单类型生成发运单号
        /// </summary>
        /// <param name="type"></param>
        public virtual string GetShippingOrderNoByOrderType(OrderType type)
        {
            // The config rule is fetched and checked even when the transaction function has its
            // own rule, so a missing config throws for every order type.
            var shippingOrderNoRuleConfigValue = GetShippingOrderNumberRule();
            var function = ServiceResolver.Resolve<TransactionController>().GetFunctionByType(type);

            // A number rule set on the order type's transaction function wins over the configured
            // shipping order rule.
            if (function != null && function.NumberRuleId.HasValue)
            {
                // Requests a segment of one number and returns its first entry, or null if none
                // came back.
                return ServiceResolver.Resolve<NumberRuleController>().GenerateSegment(function.NumberRuleId.Value, 1).FirstOrDefault();
            }
            else
            {
                return ServiceResolver.Resolve<NumberRuleController>().GenerateSegment(shippingOrderNoRuleConfigValue.ShippingOrderNoRuleId.Value, 1).FirstOrDefault();
            }
        }

        /// <summary>
        /// 根据订单类型一次生成 qty 个发运单号（规则同 GetShippingOrderNoByOrderType）
        /// </summary>
        public virtual List<string> GetShippingOrderNosByOrderType(OrderType type, int qty)
        {
            var shippingOrderNoRuleConfigValue = GetShippingOrderNumberRule();
            var function = ServiceResolver.Resolve<TransactionController>().GetFunctionByType(type);
            // Uses the same precedence as GetShippingOrderNoByOrderType, and all qty numbers come
            // from one segment request on the chosen rule.
            var ruleId = function != null && function.NumberRuleId.HasValue
                ? function.NumberRuleId.Value
                : shippingOrderNoRuleConfigValue.ShippingOrderNoRuleId.Value;
            return ServiceResolver.Resolve<NumberRuleController>().GenerateSegment(ruleId, qty).ToList();
        }

        /// <summary>
        /// Status updates are handed straight to the DAO, with no transaction scope opened here.
        /// </summary>
        public virtual void UpdateSoFinishedPrintStatus(List<double> soIds)
        {
            _soDao.UpdateSoFinishedPrintStatus(soIds);
        }
        public virtual void UpdateSoPickingStatus(List<double> soIds)
        {
            _soDao.UpdateSoPickingStatus(soIds);
        }
    }
}
