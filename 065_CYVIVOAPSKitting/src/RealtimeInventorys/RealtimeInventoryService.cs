/*
 * Acts as a service layer over RealtimeInventoryDao: the query and supply methods pass their
 * arguments straight to the DAO and return its results. SyncRealtimeInventory is the one method
 * with its own logic. It asks the IRealTimeInventory service for all source infos and builds a
 * fresh entity for each through GetRealtimeInventory(RealTimeInvInfo). It then gives the whole
 * list to the DAO and returns the string the DAO produces. The mapping method decides the record
 * type and the available quantity, and it blanks out warehouse and workshop ids that are not
 * positive.
 */
using CYVIVO;
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;
using CYVIVO.EventMessages.RealTimeInventory;
using CYVIVO.Services;
using System.Collections.Generic;
using System.Linq;
using static CYVIVO.EventMessages.RealTimeInventory.EventMessageServices;

namespace CYVIVO.APS.Kitting.RealtimeInventorys
{
    /// <summary>
    /// 实时库存CRUD
    /// 
    /// </summary>
	public class RealtimeInventoryService : DomainService
    {
        #region Services
        /// <summary>
        /// Injected through the constructor; every read and the sync write in this service go
        /// through it.
        /// </summary>
        protected readonly RealtimeInventoryDao _realtimeInventoryDao;
        #endregion Services

        #region Constructors
        public RealtimeInventoryService(RealtimeInventoryDao realtimeInventoryDao)
        {
            _realtimeInventoryDao = realtimeInventoryDao;
        }
        #endregion Constructors

        #region Methods

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="itemIds"></param>
        /// <param name="warehouseIds"></param>
        /// <returns></returns>
        public virtual EntityList<RealtimeInventory> QueryDatas(List<double> itemIds, List<double> warehouseIds, List<double> workShopIds, RealtimeInventoryType? type)
        {
            // Forwards all four filters unchanged, so what an empty list or a null type means is
            // up to the DAO.
            return _realtimeInventoryDao.QueryDatas(itemIds, warehouseIds, workShopIds, type);
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<RealtimeInventory> QueryDatas(RealtimeInventoryCriteria criteria)
        {
            // This is the path RealtimeInventoryCriteria.Fetch takes.
            return _realtimeInventoryDao.QueryDatas(criteria);
        }

        /// <summary>
        /// 获取在线量供应
        /// </summary>
        /// <param name="itemIds"></param>
        /// <returns></returns>
        public virtual List<SupplyData> GetOnLineSupplyData(List<double> itemIds)
        {
            // Supply from records of the online type, as opposed to GetInvSupplyData for stock.
            return _realtimeInventoryDao.GetOnLineSupplyData(itemIds);
        }

        /// <summary>
        /// 获取库存供应
        /// </summary>
        /// <param name="itemIds"></param>
        /// <returns></returns>
        public virtual List<SupplyData> GetInvSupplyData(List<double> itemIds)
        {
            // Supply from stock records; the DAO decides how the item ids filter the result.
            return _realtimeInventoryDao.GetInvSupplyData(itemIds);
        }

        /// <summary>
        /// 同步实时库存
        /// </summary>
        /// <returns></returns>
        public virtual string SyncRealtimeInventory()
        {
            // The list is rebuilt from the source on each call; this method reads no existing rows
            // itself.
            var realtimeInventories = new EntityList<RealtimeInventory>();
            // All three filter arguments are null, so whatever the source returns for an
            // unfiltered call is synchronised.
            var infos = AppRuntime.Service.Resolve<IRealTimeInventory>().GetRealTimeInvInfos(null, null, null);
            // ToList runs the mapping once for every info before the entities are added to the
            // list.
            var newRealtimeInventorys = infos.Select(x => GetRealtimeInventory(x)).ToList();
            realtimeInventories.AddRange(newRealtimeInventorys);
            // Returns the DAO's result string as the sync result.
            return _realtimeInventoryDao.SyncRealtimeInventory(realtimeInventories);
        }

        /// <summary>
        /// 获取实时库存信息
        /// </summary>
        /// <param name="realtimeInventoryIds"></param>
        /// <returns></returns>
        public virtual EntityList<RealtimeInventory> GetRealtimeInventory(List<double> realtimeInventoryIds)
        {
            return _realtimeInventoryDao.GetRealtimeInventory(realtimeInventoryIds);
        }

        /// <summary>
        /// 获取实时库存
        /// </summary>
        /// <param name="realTimeInvInfo"></param>
        /// <returns></returns>
        public virtual RealtimeInventory GetRealtimeInventory(RealTimeInvInfo realTimeInvInfo)
        {
            RealtimeInventory realtimeInventory = new RealtimeInventory();

            // Each mapped record gets a newly generated id, so the same source row produces a
            // different id on each sync.
            realtimeInventory.GenerateId();
            realtimeInventory.ItemId = realTimeInvInfo.ItemId;
            // A source WarehouseId of 0 fails this test, so the nullable WarehouseId stays null
            // instead of holding 0.
            if (realTimeInvInfo.WarehouseId > 0)
            {
                realtimeInventory.WarehouseId = realTimeInvInfo.WarehouseId;
            }
            if (realTimeInvInfo.WorkShopId > 0)
            {
                realtimeInventory.WorkShopId = realTimeInvInfo.WorkShopId;
            }
            realtimeInventory.WoNo = realTimeInvInfo.WorkOrderNo;
            realtimeInventory.Quantity = realTimeInvInfo.Qty;
            realtimeInventory.FreezingQty = realTimeInvInfo.FreezingQty;
            realtimeInventory.AllottedQty = realTimeInvInfo.AllottedQty;
            realtimeInventory.AvailableQty = realTimeInvInfo.AvailableQty;
            // Two separate checks; a source type that is neither Inventory nor Online leaves
            // RealtimeInventoryType at its default.
            if (realTimeInvInfo.RealTimeInvType == EventMessageServices.RealTimeInvType.Inventory)
            {
                realtimeInventory.RealtimeInventoryType = RealtimeInventoryType.Inv;
            }
            if (realTimeInvInfo.RealTimeInvType == EventMessageServices.RealTimeInvType.Online)
            {
                realtimeInventory.RealtimeInventoryType = RealtimeInventoryType.Online;
                // Online records offer their full quantity: a source with Qty 50 and AvailableQty
                // 30 ends up with AvailableQty 50.
                realtimeInventory.AvailableQty = realTimeInvInfo.Qty;
            }
            realtimeInventory.ItemExtProp = realTimeInvInfo.ItemExtProp;
            realtimeInventory.ItemExtPropName = realTimeInvInfo.ItemExtPropName;
            // The flag is only ever set to true here; an empty or null ItemExtProp leaves it
            // untouched.
            if (!realtimeInventory.ItemExtProp.IsNullOrEmpty())
            {
                realtimeInventory.ItemEnableExtendProperty = true;
            }
            return realtimeInventory;
        }
        #endregion Methods

    }
}
