/*
 * Reads and replaces the real-time inventory table used for kitting. Read methods start from
 * Query() on RealtimeInventory rows and add filters and joins to warehouse, workshop or item. They
 * then return either entities or flat RealtimeInventoryInfo or SupplyData objects. Most reads keep
 * only rows with AvailableQty above zero; the criteria search and the lookup by id do not. The two
 * supply methods turn on-line and in-warehouse stock into supply records dated today, and
 * SyncRealtimeInventory swaps the whole table for a new list inside one transaction.
 */
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.Core.Common;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Warehouses;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Kitting.RealtimeInventorys
{
    public class RealtimeInventoryDao : BaseDao<RealtimeInventory>
    {
        /// <summary>
        /// 获取所有实时库存信息
        /// </summary>
        /// <returns></returns>
        public List<RealtimeInventoryInfo> GetAllRealtimeInventoryInfo()
        {
            // Left joins keep rows whose warehouse or workshop is missing, and their WarehouseCode
            // or WorkShopCode then comes back null. The projected names match the properties of
            // RealtimeInventoryInfo, which the result is converted into.
            return Query()
                .LeftJoin<Warehouse>((a, b) => a.WarehouseId == b.Id)
                .LeftJoin<Enterprise>((a, c) => a.WorkShopId == c.Id)
                .Where(a => a.AvailableQty > 0)
                .Select((a, b, c) => new
                {
                    a.Id,
                    a.WoNo,
                    a.SpecialNo,
                    a.AvailableQty,
                    a.RealtimeInventoryType,
                    a.ItemId,
                    a.ItemExtProp,
                    a.ItemExtPropName,
                    a.WarehouseId,
                    WarehouseCode = b.Code,
                    a.WorkShopId,
                    WorkShopCode = c.Code,
                }).ToList<ICoreObject, RealtimeInventoryInfo>();
        }

        /// <summary>
        /// 根据物料ID集合和仓库ID获取实时库存
        /// </summary>
        /// <param name="itemIds"></param>
        /// <param name="warehouseIds"></param>
        /// <returns></returns>
        public virtual EntityList<RealtimeInventory> QueryDatas(List<double> itemIds, List<double> warehouseIds, List<double> workShopIds, RealtimeInventoryType? type)
        {
            // Only rows with stock left are read. A null or empty itemIds list adds no item
            // filter, so every item qualifies.
            var query = Query().Where(x => x.AvailableQty > 0);
            // 判断物料ID集合
            if (itemIds != null && itemIds.Count > 0) query.Where(x => itemIds.Contains(x.ItemId));
            // 判断类型
            if (type == RealtimeInventoryType.Inv)
            {
                // For Inv, only warehouseIds narrows the rows and workShopIds is ignored. A null
                // type skips both this branch and the Online one, which leaves rows of every type
                // and location.
                if (warehouseIds != null && warehouseIds.Count > 0)
                {
                    // The ids are copied into a list of double? because WarehouseId is nullable,
                    // so Contains compares values of the same type.
                    List<double?> warehouseidsList = new List<double?>();
                    warehouseIds.ForEach(x => warehouseidsList.Add(x));
                    query.Where(x => warehouseidsList.Contains(x.WarehouseId));

                    query.Where(x => x.RealtimeInventoryType == type.Value);
                }
                else
                {
                    // With no warehouses given, this keeps on-hand rows in every warehouse.
                    query.Where(x => x.RealtimeInventoryType == type.Value);
                }
            }
            // For Online the roles swap: workShopIds narrows the rows through the nullable
            // WorkShopId, copied the same way, and warehouseIds is ignored.
            if (type == RealtimeInventoryType.Online)
            {
                if (workShopIds != null && workShopIds.Count > 0)
                {
                    List<double?> workshopidsList = new List<double?>();
                    workShopIds.ForEach(x => workshopidsList.Add(x));
                    query.Where(x => workshopidsList.Contains(x.WorkShopId));

                    query.Where(x => x.RealtimeInventoryType == type.Value);
                }
                else
                {
                    // With no workshops given, on-line rows in every workshop are kept.
                    query.Where(x => x.RealtimeInventoryType == type.Value);
                }
            }
            // Warehouse, workshop and item references are loaded together with the rows.
            return query.ToList(eagerLoadOptions: new EagerLoadOptions().LoadWith(RealtimeInventory.WarehouseProperty)
                .LoadWith(RealtimeInventory.WorkShopProperty)
                .LoadWith(RealtimeInventory.ItemProperty));
        }

        /// <summary>
        /// Each non-empty criteria field adds a substring match, and a set ItemType adds an exact
        /// match. Empty fields add nothing, and AvailableQty is not filtered here. criteria must
        /// not be null.
        /// </summary>
        public virtual EntityList<RealtimeInventory> QueryDatas(RealtimeInventoryCriteria criteria)
        {
            var query = Query();
            if (!criteria.WoNo.IsNullOrEmpty())
            {
                query.Where(p => p.WoNo.Contains(criteria.WoNo));
            }
            if (!criteria.ItemCode.IsNullOrEmpty())
            {
                // Item code matching uses Contains, so ItemCode "A1" matches codes such as "A1"
                // and "XA12".
                query.Join<Item>((x, y) => x.ItemId == y.Id);
                query.Where<Item>((x, y) => y.Code.Contains(criteria.ItemCode));
            }
            if (criteria.ItemType.HasValue)
            {
                query.Join<Item>((x, y) => x.ItemId == y.Id);
                // The item's enum type and the criteria value are both compared as nullable ints.
                query.Where<Item>((x, y) => (int?)y.Type == (int?)criteria.ItemType);
            }
            if (!criteria.WarehouseCode.IsNullOrEmpty())
            {
                query.Join<Warehouse>((x, y) => x.WarehouseId == y.Id);
                query.Where<Warehouse>((x, y) => y.Code.Contains(criteria.WarehouseCode));
            }
            if (!criteria.SpecialNo.IsNullOrEmpty())
            {
                query.Where(p => p.SpecialNo.Contains(criteria.SpecialNo));
            }
            // PagingInfo from the criteria limits the rows returned, and view properties are
            // loaded with them.
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        #region 实时库存回冲

        /// <summary>
        /// 根据ID集合获取实时库存
        /// </summary>
        /// <param name="realtimeInventoryIds"></param>
        /// <returns></returns>
        public virtual EntityList<RealtimeInventory> GetRealtimeInventory(List<double> realtimeInventoryIds)
        {
            // SplitContains runs the lambda with tmpIds taken from realtimeInventoryIds, and the
            // found rows come back as one EntityList. Ids with no matching row are simply absent.
            return realtimeInventoryIds.SplitContains(tmpIds
                => Query().Where(p => tmpIds.Contains(p.Id)).ToList());
        }
        #endregion

        #region BOP供给数据获取

        /// <summary>
        /// 获取在线库存
        /// </summary>
        /// <returns></returns>
        public virtual List<SupplyData> GetOnLineSupplyData(List<double> itemIds)
        {
            // Only on-line stock with quantity left is read, and the inner join to Item drops rows
            // whose item is missing. The row id and work order number become the supply's order id
            // and code, and SpecialNo becomes ProjectNo.
            var datas = itemIds.SplitContains(tmpIds
                => Query().Join<Item>((a, b) => a.ItemId == b.Id)
                .Where(p => p.AvailableQty > 0 && p.RealtimeInventoryType == RealtimeInventoryType.Online && tmpIds.Contains(p.ItemId))
                .Select((a, b) => new
                {
                    OrderId = a.Id,
                    OrderCode = a.WoNo,
                    a.ItemId,
                    ItemCode = b.Code,
                    Qty = a.AvailableQty,
                    ProjectNo = a.SpecialNo,
                    a.WarehouseId,
                    a.WorkShopId
                })
                .ToList<ICoreObject, SupplyData>());

            // Each record becomes on-line supply available today. With no work order number, the
            // code is the item code plus 在线, so item A100 gives A100在线.
            datas.ForEach(p =>
            {
                p.SupplyType = DemandSupplyType.Online;
                p.Delivery = DateTime.Now.Date;
                if (string.IsNullOrEmpty(p.OrderCode)) p.OrderCode = p.ItemCode + "在线";
            }
            );
            return datas;
        }

        /// <summary>
        /// 获取在库库存
        /// </summary>
        /// <returns></returns>
        public virtual List<SupplyData> GetInvSupplyData(List<double> itemIds)
        {
            // This matches the on-line read, but it takes Inv rows held in warehouses.
            var datas = itemIds.SplitContains(tmpIds =>
                    Query().Join<Item>((a, b) => a.ItemId == b.Id)
                    .Where(p => p.AvailableQty > 0 && p.RealtimeInventoryType == RealtimeInventoryType.Inv && tmpIds.Contains(p.ItemId))
                    .Select((a, b) => new
                    {
                        OrderId = a.Id,
                        OrderCode = a.WoNo,
                        a.ItemId,
                        ItemCode = b.Code,
                        Qty = a.AvailableQty,
                        ProjectNo = a.SpecialNo,
                        a.WarehouseId,
                        a.WorkShopId,
                        Delivery = DateTime.Now.Date
                    })
                    .ToList<ICoreObject, SupplyData>());
            // The rows become inventory supply dated today. A missing work order number gives item
            // A100 the code A100(在库).
            datas.ForEach(p =>
            {
                p.SupplyType = DemandSupplyType.Inventory;
                p.Delivery = DateTime.Now.Date;
                if (string.IsNullOrEmpty(p.OrderCode)) p.OrderCode = p.ItemCode + "(在库)";
            }
            );
            return datas;
        }
        #endregion

        #region 同步
        /// <summary>
        /// 同步实时库存
        /// </summary>
        /// <returns></returns>
        public virtual string SyncRealtimeInventory(EntityList<RealtimeInventory> realtimeInventories)
        {
            // Full replace: all rows are deleted, then the given list is saved, in one
            // transaction, so a failed save leaves the old rows in place.
            try
            {
                using (var scope = DbAccesserFactory.TransactionScope(ApsCoreEntityDataProvider.ConnectionStringName))
                {
                    // 先清除所有记录
                    DB.Delete<RealtimeInventory>().Execute();
                    // An empty list leaves the table empty after commit.
                    RepositoryFactory.Save(realtimeInventories);
                    scope.Complete();
                }
            }
            catch (Exception e)
            {
                // Any exception is turned into its message as the return value, so callers learn
                // of failure only from the returned text.
                return (e.Message);
            }
            // On success a fixed localized message is returned.
            return "同步实时库存成功！".L10N();
        }
        #endregion
    }

    /// <summary>
    /// 实时库存信息类
    /// </summary>
    [Serializable]
    public class RealtimeInventoryInfo
    {
        /// <summary>
        /// ID
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 工单号
        /// </summary>
        public string WoNo { get; set; }

        /// <summary>
        /// 项目号
        /// </summary>
        public string SpecialNo { get; set; }

        /// <summary>
        /// 可用数量
        /// </summary>
        public decimal AvailableQty { get; set; }

        /// <summary>
        /// 库存类型
        /// </summary>
        public RealtimeInventoryType RealtimeInventoryType { get; set; }

        /// <summary>
        /// 物料
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 扩展属性
        /// </summary>
        public string ItemExtProp { get; set; }

        /// <summary>
        /// 扩展属性名称
        /// </summary>
        public string ItemExtPropName { get; set; }

        /// <summary>
        /// 仓库
        /// </summary>
        public double? WarehouseId { get; set; }

        /// <summary>
        /// 仓库Code
        /// </summary>
        public string WarehouseCode { get; set; }

        /// <summary>
        /// 车间
        /// </summary>
        public double? WorkShopId { get; set; }

        /// <summary>
        /// 车间
        /// </summary>
        public string WorkShopCode { get; set; }
    }
}
