/*
 * Supplies the MRP run with supply entries built from stored inventory records, and the
 * ExtractionPoint attribute registers it as an extraction point. ExtractionSupplyInfos loads the
 * inventory info rows from RealtimeInventoryDao and converts each one into a SupplyInfo. Inventory
 * rows become real-time stock and online rows become online inventory. Every entry is dated today
 * and given the same priority.
 */
using CYVIVO;
using CYVIVO.APS.Kitting.AlgorithmTemplates;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Attributes;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Supplys;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.Items;
using CYVIVO.Items.ProductBoms;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;
using System.Collections.Generic;

namespace CYVIVO.APS.Kitting.RealtimeInventorys.Services
{
    /// <summary>
    /// 实时库存供应收集
    /// </summary>
    [ExtractionPoint("实时库存", "收集实时库存的可用数量>0", false, 1)]
    public class RealtimeInventoryExtraction : ISupplyExtraction
    {
        protected readonly RealtimeInventoryDao _realtimeInventoryDao;
        public RealtimeInventoryExtraction()
        {
            // The DAO is resolved from the runtime container in the parameterless constructor, not
            // injected.
            _realtimeInventoryDao = AppRuntime.Service.Resolve<RealtimeInventoryDao>();
        }

        public List<SupplyInfo> ExtractionSupplyInfos(MrpTemplate mrpTemplate)
        {
            List<RealtimeInventoryInfo> realtimeInventoryInfos = _realtimeInventoryDao.GetAllRealtimeInventoryInfo();
            List<SupplyInfo> supplyInfos = new List<SupplyInfo>();
            foreach (var realtimeInventoryInfo in realtimeInventoryInfos)
            {
                SupplyInfo supplyInfo = new SupplyInfo(false);
                supplyInfo.SupplyId = realtimeInventoryInfo.Id;
                // Rows whose type is neither Inv nor Online keep SupplyType at whatever SupplyInfo
                // starts with.
                if (realtimeInventoryInfo.RealtimeInventoryType == RealtimeInventoryType.Inv)
                {
                    supplyInfo.SupplyType = SupplySourceType.RealTimeStock;
                }
                else if (realtimeInventoryInfo.RealtimeInventoryType == RealtimeInventoryType.Online)
                {
                    supplyInfo.SupplyType = SupplySourceType.OnlineInventory;
                }
                supplyInfo.ItemId = realtimeInventoryInfo.ItemId;
                supplyInfo.ItemExtProp = realtimeInventoryInfo.ItemExtProp;
                supplyInfo.ItemExtPropName = realtimeInventoryInfo.ItemExtPropName;
                // Needs ItemExtProp and ItemId to be assigned first, because both are read from
                // the SupplyInfo just filled in.
                supplyInfo.PropertyInfoList = ItemPropertyExtension.ItemExtPropToList(supplyInfo.ItemExtProp, supplyInfo.ItemId);
                supplyInfo.SpecialNo = realtimeInventoryInfo.SpecialNo;
                supplyInfo.SourceOrder = realtimeInventoryInfo.WoNo;
                // Drops the time of day, so a run at 14:30 dates the supply at 00:00 of the same
                // local day.
                supplyInfo.SupplyDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                // For online rows this is the total quantity, because the sync copies Qty into
                // AvailableQty.
                supplyInfo.AvailableQty = realtimeInventoryInfo.AvailableQty;
                supplyInfo.WarehouseId = realtimeInventoryInfo.WarehouseId;
                supplyInfo.WarehouseCode = realtimeInventoryInfo.WarehouseCode;
                supplyInfo.WorkShopId = realtimeInventoryInfo.WorkShopId;
                supplyInfo.WorkShopCode = realtimeInventoryInfo.WorkShopCode;
                // Every entry from this extraction gets the same fixed priority of 100.
                supplyInfo.Priority = 100;
                supplyInfos.Add(supplyInfo);
            }
            return supplyInfos;
        }
    }
}
