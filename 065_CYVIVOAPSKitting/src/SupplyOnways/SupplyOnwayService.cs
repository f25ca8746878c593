/*
 * Domain service over the in-transit supply DAO. The query, lookup, advice upload and sale-number
 * check methods pass straight through to the DAO. SyncSupplyOnway pulls purchase-order lines from
 * the resolved ISupplyOnway service and builds one SupplyOnway entity per line through
 * GetSupplyOnway. It then hands the whole list to the DAO's sync and returns that call's string
 * result. All members are virtual, so a subclass can replace any step, including the per-line
 * mapping.
 */
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.APS.Kitting.SupplyOnways.Daos;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;
using CYVIVO.Items.ProductBoms;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Kitting.SupplyOnways
{
    public class SupplyOnwayService : DomainService
    {
        private readonly SupplyOnwayDao _supplyOnwayDao;

        /// <summary>
        /// The DAO is injected through the constructor here, unlike the extraction classes, which
        /// resolve it from AppRuntime.
        /// </summary>
        public SupplyOnwayService(SupplyOnwayDao supplyOnwayDao)
        {
            _supplyOnwayDao = supplyOnwayDao;
        }

        public virtual EntityList<SupplyOnway> QueryDatas(List<double> itemIds, List<double> warehouseIds)
        {
            return _supplyOnwayDao.QueryDatas(itemIds, warehouseIds);
        }

        public virtual EntityList<SupplyOnway> QueryDatas(SupplyOnwayCriteria criteria)
        {
            return _supplyOnwayDao.QueryDatas(criteria);
        }

        public virtual EntityList<SupplyOnway> GetOnWaySupplys(List<double> ids)
        {
            return _supplyOnwayDao.GetOnWaySupplys(ids);
        }

        public virtual List<SupplyData> GetOnWaySupplyData(List<double> itemIds)
        {
            return _supplyOnwayDao.GetOnWaySupplyData(itemIds);
        }

        /// <summary>
        /// The upload itself happens in the DAO; its string result is returned unchanged.
        /// </summary>
        public virtual string UploadAdvicesToOnway(List<double> adviceIds)
        {
            return _supplyOnwayDao.UploadAdvicesToOnway(adviceIds);
        }

        /// <summary>
        /// 同步在途数据
        /// </summary>
        /// <returns></returns>
        public virtual string SyncSupplyOnway()
        {
            var supplyList = new EntityList<SupplyOnway>();
            // All three filter arguments are null; what that selects is decided by the
            // ISupplyOnway implementation.
            var productPos = AppRuntime.Service.Resolve<EventMessages.SupplyOnway.ISupplyOnway>().GetPoInfos(null, null, null);
            //从采购单获取在途物料
            var supplyListByPo = productPos.Select(x => GetSupplyOnway(x)).ToList();
            supplyList.AddRange(supplyListByPo);
            //返回结果并同步在途数据
            return _supplyOnwayDao.SyncSupplyOnway(supplyList);
        }

        /// <summary>
        /// 根据采购订单信息生成在途供应
        /// </summary>
        /// <param name="poInfo"></param>
        /// <returns></returns>
        public virtual SupplyOnway GetSupplyOnway(EventMessages.SupplyOnway.PoInfo poInfo)
        {
            SupplyOnway supply = new SupplyOnway();
            // Each call generates a new id, so a repeated sync yields fresh entity ids even for
            // the same PO line.
            supply.GenerateId();
            supply.ItemId = poInfo.ItemId;
            supply.WarehouseId = poInfo.WarehouseId;
            supply.Quantity = poInfo.Qty;
            // Only SupplierId is copied; supplier code, warehouse code, SpecialNo and SupplyType
            // are not assigned here.
            supply.SupplierId = poInfo.SupplierId;
            supply.ExpectedDeliveryDate = poInfo.DeliveryDate;
            supply.DocNumber = poInfo.PoNo;
            supply.DocLine = poInfo.PoDtlLineNo;
            supply.ItemExtProp = poInfo.ItemExtProp;
            supply.ItemExtPropName = poInfo.ItemExtPropName;
            // The flag is switched on only when an extension property string is present; otherwise
            // it keeps whatever value the new entity starts with.
            if (!supply.ItemExtProp.IsNullOrEmpty())
            {
                supply.ItemEnableExtendProperty = true;
            }
            return supply;
        }

        public virtual bool ExsitSupplyOnWayBySaleNo(string saleNo)
        {
            return _supplyOnwayDao.ExsitSupplyOnWayBySaleNo(saleNo);
        }
    }
}
