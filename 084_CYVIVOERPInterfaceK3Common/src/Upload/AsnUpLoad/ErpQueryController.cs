/*
 * Reads real-time stock from the ERP STK_Inventory form using a filter string from the caller.
 * Each returned row becomes an InventoryData. A QueryController does the download, and the rows
 * are mapped field by field. Fields ending in FNumber give codes and fields ending in FName give
 * names.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.WMS;
using CYVIVO.WMS.Receipt;
using CYVIVO.ERPInterface.K3.Data;
using CYVIVO.ERPInterface.K3.Controller;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.ErpUpdaLoad.Datas;

namespace CYVIVO.ERPInterface.K3.Common.Upload.AsnUpLoad
{
    public class ErpQueryController : DomainController, IErpQuery
    {
        #region 同步ERP主数据-Erp API FOR  QRCode扫描
        /// <summary>
        /// 查询即时库存
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual List<InventoryData> QueryErpInventory(string criteria)
        {
            List<InventoryData> inventorys = new List<InventoryData>();
            // The filter goes in as the last constructor argument, after an empty InventoryInfo
            // template, null and two false flags.
            PostQueryParam< EventMessages.ErpUpdaLoad.Data.QuerParams.InventoryInfo> param = new PostQueryParam<EventMessages.ErpUpdaLoad.Data.QuerParams.InventoryInfo>(new EventMessages.ErpUpdaLoad.Data.QuerParams.InventoryInfo(), null, false, false,criteria)
            {
                FormId = "STK_Inventory"
            };
            ErpDataPostService result = new QueryController();
            // The download Result is cast to a list of InventoryInfo rows, which the loop maps in
            // order.
            var invs= result.ErpDownloadItems< PostQueryParam<EventMessages.ErpUpdaLoad.Data.QuerParams.InventoryInfo >, EventMessages.ErpUpdaLoad.Data.QuerParams.InventoryInfo>(param,new EventMessages.ErpUpdaLoad.Data.QuerParams.InventoryInfo()).Result as List<EventMessages.ErpUpdaLoad.Data.QuerParams.InventoryInfo>;
            for (int t = 0; t < invs.Count; t++)
            {
                InventoryData line = new InventoryData()
                {
    
                   FStockOrgId=invs[t].FStockOrgId__FNumber,
                   ItemCode = invs[t].FMaterialId__FNumber,
                   ItemName= invs[t].FMaterialId__FName,
                   ErpWarehouseCode = invs[t].FStockId__FNumber,
                   ErpWarehouseName= invs[t].FStockId__FName,
                   Lot=invs[t].FLot__FNumber,
                   Qty =Convert.ToDecimal( invs[t].FBaseQty),
                   UnitName = invs[t].FStockUnitId__FNumber,

                };
                inventorys.Add(line);

            }

            // An empty ERP result gives an empty list.
            return inventorys;
        }

        #endregion

    }
}
