/*
 * Filters MRP supply records in three ways: by dynamic conditions built with the inherited
 * CreateWhereExp, by warehouse IDs for stock and in-transit supply, and by work-shop IDs for
 * work-order supply. Each filtering path keeps only the SupplyData elements of the input, so other
 * BaseData subtypes are dropped. The warehouse and work-shop filters return the input list itself,
 * unfiltered, when their ID list is null or empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Services;
using CYVIVO.APS.Common;
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.APS.MRP.DemandAnalysis.Base;
using CYVIVO.APS.MRP.DemandManagements;
using CYVIVO.APS.MRP.DemandAssignPrograms;

namespace CYVIVO.APS.MRP.DemandAnalysis.Impl
{
    /// <summary>
    /// 供应数据过滤
    /// </summary>
    [Service(FallbackType = typeof(SupplyDataFiltering), ServiceLifeStyle = ServiceLifeStyle.Singleton)]
    public class SupplyDataFiltering : ExpressionFiltering, ISupplyDataFiltering
    {       

        /// <summary>
        /// 获取过滤数据
        /// </summary>
        /// <param name="sourceList"></param>
        /// <param name="whereList"></param>
        /// <returns></returns>
        public List<BaseData> GetFilteredData(List<BaseData> sourceList, List<AssignWhere> whereList)
        {
            List<BaseData> resultList = new List<BaseData>();

            // OfType keeps only SupplyData instances, dropping other BaseData subtypes and null
            // entries.
            List<SupplyData> productList = sourceList.OfType<SupplyData>().ToList();  //转换为供应对象

            // An empty condition list keeps every supply record in its input order.
            if (whereList.Count > 0)
            {
                // The expression is built and compiled on every call, then used as an ordinary
                // predicate.
                Expression<Func<SupplyData, bool>> exp = this.CreateWhereExp<SupplyData>(whereList);
                resultList.AddRange(productList.Where(exp.Compile()).ToList());   //过滤数据
            }
            else
            {
                resultList.AddRange(productList);
            }
            return resultList;
        }

        /// <summary>
        /// 根据提供的供应库存和供应在途仓库ID过滤供应
        /// </summary>
        /// <param name="sourceList"></param>
        /// <param name="wareHouseIdList"></param>
        /// <returns></returns>
        public List<BaseData> GetWareHouseFilteredData(List<BaseData> sourceList, List<double> wareHouseIdList)
        {
            // Returns the same list instance, still holding any non-supply entries, unlike the
            // filtered path below.
            if (wareHouseIdList == null || wareHouseIdList.Count == 0) return sourceList;
            List<BaseData> resultList = new List<BaseData>();

            List<SupplyData> productList = sourceList.OfType<SupplyData>().ToList();  //转换为供应对象
            List<DemandSupplyType> typeList = new List<DemandSupplyType>() { DemandSupplyType.StockInventory, DemandSupplyType.Intransit };
            // && binds tighter than ||, so a record passes if it is stock or in-transit with a
            // WarehouseId in the list, or if it has any other supply type. A purchase supply with
            // no warehouse passes; an in-transit supply with a null WarehouseId is dropped.
            resultList.AddRange(productList.Where(p => typeList.Contains(p.SupplyType) && p.WarehouseId != null && wareHouseIdList.Contains(p.WarehouseId.Value) || !typeList.Contains(p.SupplyType)).ToList());   //过滤数据
            return resultList;
        }

        /// <summary>
        /// 根据提供的供应工单的线体ID过滤供应
        /// </summary>
        /// <param name="sourceList"></param>
        /// <param name="workShopIdList"></param>
        /// <returns></returns>
        public List<BaseData> GetWorkShopFilteredData(List<BaseData> sourceList, List<double> workShopIdList)
        {
            // Returns the same list instance unfiltered when no work-shop IDs are given.
            if (workShopIdList == null || workShopIdList.Count == 0) return sourceList;
            List<BaseData> resultList = new List<BaseData>();

            List<SupplyData> productList = sourceList.OfType<SupplyData>().ToList();  //转换为供应对象
            // A work order passes only if its WorkShopId is set and listed; every other supply
            // type passes regardless of work shop.
            resultList.AddRange(productList.Where(p => p.SupplyType == DemandSupplyType.WorkOrder && p.WorkShopId != null && workShopIdList.Contains(p.WorkShopId.Value) || !(p.SupplyType == DemandSupplyType.WorkOrder)).ToList());   //过滤数据
            return resultList;
        }
    }
}
