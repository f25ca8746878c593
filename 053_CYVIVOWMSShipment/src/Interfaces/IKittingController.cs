/*
 * Gathers on-hand analysis rows for the given warehouses and items from several sources into one
 * list. Optional flags add in-transit purchase receipts, in-production receipts and allocated
 * quantities, each taken from its own resolved service, and lot/LPN on-hand stock is always
 * appended after them. Every row then gets its position as Id, so ids are unique within the
 * returned list.
 */
using System;
using System.Collections.Generic;
using CYVIVO;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.WMS.Receipt;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.MES;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Shipment.Kittings;

namespace CYVIVO.WMS.Shipment.Interfaces
{
	public class IKittingController : DomainController, IKitting
	{
		public List<AnalysOnhandData> SetOnhandList(List<double> warehouseIds, List<double> itemIds, bool isBuyOnWay, bool isMakeOnWay, DateTime? lastDate, bool isAllocate = false, string storeCode = "", string projectNo = "", string taskNo = "")
		{
			var onhandDatas = new List<AnalysOnhandData>();
			if (isBuyOnWay)
			{
				onhandDatas.AddRange(AppRuntime.Service.Resolve<IReceipt>().GetReceiptAnalysOnhandDatas(itemIds, warehouseIds, lastDate, storeCode, projectNo, taskNo));
			}
			if (isMakeOnWay)
			{
				onhandDatas.AddRange(AppRuntime.Service.Resolve<KittingController>().GetReceiptAnalysOnhandDatas(itemIds, warehouseIds, lastDate));
			}
			if (isAllocate)
			{
				onhandDatas.AddRange(AppRuntime.Service.Resolve<IInventory>().GetAllocateAnalysOnhandDatas(itemIds, warehouseIds));
			}
			var rs = AppRuntime.Service.Resolve<OnHandController>().GetLotLpnOnhands(itemIds, warehouseIds, storeCode, projectNo, taskNo);
			// With no lot/LPN stock, the method returns early only when the optional sources also
			// added nothing; otherwise the collected rows still go on to numbering.
			if (rs.Count == 0)
			{
				if (onhandDatas.Count == 0)
				{
					return new List<AnalysOnhandData>();
				}
			}
			else
			{
				rs.ForEach(p =>
				{
					var onhandData = new AnalysOnhandData
					{
						AvailableQty = p.AvailableQty,
						ItemId = p.ItemId,
						LotCode = p.LotCode,
						LotCodeDesc = p.LotCode,
						Lpn = p.Lpn,
						AreaId = p.StorageAreaId,
						LocationId = p.StorageLocationId,
						ProjectNo = p.ProjectNo,
						TaskNo = p.TaskNo,
						QtyFrom = 0,
						WarehouseId = p.WarehouseId,
						ItemExtPropName = p.ItemExtPropName,
						StoreCode = p.StorerCode,
						NowQty = p.Qty
					};
					onhandDatas.Add(onhandData);
				});
			}

			// Ids are positions across all sources: for example, two receipt rows followed by
			// three on-hand rows get Ids 0 to 4.
			for (int i = 0; i < onhandDatas.Count; i++)
			{
				onhandDatas[i].Id = i;
				// Null or empty lot codes become the empty string.
				if (onhandDatas[i].LotCode.IsNullOrEmpty()) onhandDatas[i].LotCode = string.Empty;
			}
			return onhandDatas;
		}
	}
}
