/*
 * Picks a putaway storage location for one item in one warehouse. GetResult validates the request,
 * stores the item's extension view data and ItemIOLimit on the OnShelvesParam, then chooses a
 * path. If the limit has an OnShelvesRuleId, the item's own rule is used. Otherwise it tries the
 * warehouse rule from RuleController, then the item's default location, then the target of the
 * latest inbound transaction. Rule details run through an OnShelvesContext built from each
 * detail's Strategy value, and the first non-null result is returned. Null means no location was
 * found.
 */
using CYVIVO.Common.Sort;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Invertory.Strategy;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.WMS;
using CYVIVO.WMS.Common;
using System.Linq;
using Item = CYVIVO.Items.Item;

namespace CYVIVO.WMS.Strategy
{
    /// <summary>
    /// 上架策略服务
    /// </summary>
    public class OnShelvesController : DomainController
    {
        /// <summary>
        /// Throws ValidationException when warehouse, item, order type or source lot is missing, or
        /// when Qty is zero or negative. Later steps read Warehouse.Id and Item.Id without checking
        /// them again.
        /// </summary>
        private void Validate(OnShelvesParam param)
        {
            if (param.Warehouse == null) { throw new CYVIVO.Domain.Validation.ValidationException("上架策略接口：仓库不能为空".L10N()); }
            if (param.Item == null) { throw new CYVIVO.Domain.Validation.ValidationException("上架策略接口：物料不能为空".L10N()); }
            if (param.OrderType == null) { throw new CYVIVO.Domain.Validation.ValidationException("上架策略接口：单据大类不能为空".L10N()); }
            if (param.FromLot == null) { throw new CYVIVO.Domain.Validation.ValidationException("上架策略接口：上架批次不能为空".L10N()); }
            if (param.Qty <= 0) { throw new CYVIVO.Domain.Validation.ValidationException("上架策略接口：上架数量不能为空".L10N()); }
        }

        /// <summary>
        /// 存在上架策略
        /// </summary>
        /// <param name="itemIOLimit"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        private CYVIVO.Domain.DataEntity ExistOnShelvesRule(ItemIOLimit itemIOLimit, OnShelvesParam param)
        {
            CYVIVO.Domain.DataEntity retDataEntity = null;
            if (itemIOLimit != null)
            {
                // An item rule is tried only while it is State.生效. A rule in any other state
                // returns null here and does not fall back to the warehouse rule or the default
                // location.
                if (itemIOLimit.OnShelvesRule.State == CYVIVO.Domain.State.生效)
                {
                    // Details run in ascending GetIndex order, and the first non-null result ends
                    // the method. For example, with details at indexes 1 and 2, index 2 runs only
                    // when index 1 yields null.
                    foreach (var item in itemIOLimit.OnShelvesRule.DetailList.OrderBy(p => p.GetIndex()))
                    {
                        var onShelvesContext = new OnShelvesContext(item.Strategy.Value);
                        retDataEntity = onShelvesContext.GetResult(item, param);
                        if (retDataEntity != null)
                        {
                            return retDataEntity;
                        }
                    }
                }
            }
            return retDataEntity;
        }

        /// <summary>
        /// 不存在上架策略
        /// </summary>
        /// <param name="itemIOLimit"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        private CYVIVO.Domain.DataEntity NoExistOnShelvesRule(ItemIOLimit itemIOLimit, OnShelvesParam param)
        {
            CYVIVO.Domain.DataEntity retDataEntity = null;
            var warehouseController = AppRuntime.Service.Resolve<WarehouseController>();
            // The detail list and each detail's from and to locations are loaded eagerly, because
            // strategies such as Strategy01 read dtl.FromLocation and dtl.ToLocation.
            CYVIVO.Domain.EagerLoadOptions elo = new CYVIVO.Domain.EagerLoadOptions();
            elo.LoadWith(OnShelvesRule.DetailListProperty);
            elo.LoadWith(OnShelvesRuleDetail.FromLocationProperty);
            elo.LoadWith(OnShelvesRuleDetail.ToLocationProperty);
            elo.LoadWithViewProperty();
            var onShelvesRule = AppRuntime.Service.Resolve<RuleController>().GetEnableOnShelvesRuleData(param.Warehouse.Id, true, elo: elo);
            //有上架策略，走策略引擎
            if (onShelvesRule != null)
            {
                // This is the same first-non-null loop as ExistOnShelvesRule. If a warehouse rule
                // exists but every detail yields null, null is returned without trying the default
                // location or the transaction history.
                foreach (var item in onShelvesRule.DetailList.OrderBy(p => p.GetIndex()))
                {
                    var onShelvesContext = new OnShelvesContext(item.Strategy.Value);
                    retDataEntity = onShelvesContext.GetResult(item, param);
                    if (retDataEntity != null)
                    {
                        return retDataEntity;
                    }
                }
            }
            else
            {
                //物料默认缓存
                if (itemIOLimit != null && itemIOLimit.DefaultLocationId != null)
                {
                    // Keeps the item's default location only if it is 生效 and not frozen.
                    // FirstOrDefault gives null when the location fails those filters.
                    var storageLocations = warehouseController.GetStorageLocations(query =>
                    {
                        if (itemIOLimit.DefaultLocationId != null)
                            query.Where(p => p.Id == itemIOLimit.DefaultLocationId.Value);
                        query.Where(p => p.State == CYVIVO.Domain.State.生效 && p.IsFrozen == false);
                    }, new CYVIVO.Domain.EagerLoadOptions());
                    retDataEntity = storageLocations.FirstOrDefault();
                }
                else
                {
                    // With no rule and no default location, falls back to where this item last
                    // came into the warehouse.
                    retDataEntity = GetTransLocation(param);
                }
            }
            return retDataEntity;
        }

        /// <summary>
        /// 取最近一次入库事务的目标库位，该库位存在且未禁用、未冻结时返回该库位，否则返回空
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private StorageLocation GetTransLocation(OnShelvesParam param)
        {
            StorageLocation result = null;
            if (param.Warehouse != null && param.Item != null)
            {
                // Takes the newest transaction, by CreateDate, that brought this item into this
                // warehouse as a positive adjustment or an inbound shipment.
                var transaction = this.Query<CYVIVO.Inventory.TransactionProcessing.InvTransaction>()
                         .Where(p =>
                             p.ToWarehouseId == param.Warehouse.Id &&
                             p.ItemId == param.Item.Id &&
                             (p.TransactionType == CYVIVO.Inventory.TransactionProcessing.InvTransactionType.INVENTORY_ADJUST_POSITIVE
                             || p.TransactionType == CYVIVO.Inventory.TransactionProcessing.InvTransactionType.SHIP_INBOUND_POSITIVE)
                         ).OrderByDescending(p => p.CreateDate).FirstOrDefault(new CYVIVO.Domain.EagerLoadOptions().LoadWithViewProperty());
                if (transaction != null)
                {
                    var toLocation = CYVIVO.Domain.RF.GetById<StorageLocation>(transaction.ToLocationId);
                    // The location is re-read by id and accepted in any state except 禁用, as long
                    // as it is not frozen. A missing transaction or a missing location leaves the
                    // result null.
                    if(toLocation != null && toLocation.State != CYVIVO.Domain.State.禁用 && toLocation.IsFrozen == false)
                    {
                        result = transaction.ToLocation;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 获取上架库位
        /// </summary>
        /// <param name="param">上架策略参数</param>
        /// <returns></returns>
        public virtual CYVIVO.Domain.DataEntity GetResult(OnShelvesParam param)
        {
            var controller = AppRuntime.Service.Resolve<ItemExtController>();
            CYVIVO.Domain.DataEntity retDataEntity = null;
            // Validate runs first so that the Item.Id and Warehouse.Id reads below cannot hit a
            // null reference.
            this.Validate(param);
            var itemExtController = AppRuntime.Service.Resolve<ItemExtController>();
            // ItemExtViewData and ItemIOLimit are set on param before any strategy runs, because
            // strategies receive only dtl and param. Strategy05, for example, reads
            // param.ItemIOLimit.
            param.ItemExtViewData = itemExtController.GetItemExtViewData(param.Item.Id);
            var eloItemIOLimit = new CYVIVO.Domain.EagerLoadOptions();
            eloItemIOLimit.LoadWith(ItemIOLimit.OnShelvesRuleProperty);
            var itemIOLimit = controller.GetItemIOLimitData(param.Item.Id, param.Warehouse.Id, eloItemIOLimit);
            param.ItemIOLimit = itemIOLimit;
            // Only a non-null OnShelvesRuleId selects the item's own rule. No ItemIOLimit at all,
            // or one without a rule id, takes the warehouse-level path.
            if (itemIOLimit == null)
            {
                retDataEntity = NoExistOnShelvesRule(itemIOLimit, param);
            }
            else
            {
                if (itemIOLimit.OnShelvesRuleId != null)
                {
                    retDataEntity = ExistOnShelvesRule(itemIOLimit, param);
                }
                else
                {
                    retDataEntity = NoExistOnShelvesRule(itemIOLimit, param);
                }
            }
            return retDataEntity;
        }
    }
}
