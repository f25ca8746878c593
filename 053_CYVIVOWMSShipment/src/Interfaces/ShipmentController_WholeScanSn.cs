/*
 * Resolves a scanned label for whole-order picking into the item, lot and quantity of each of its
 * lowest-level labels. The label must first pass the parent-label check and the warehouse-return
 * check. It is then expanded to its lowest labels, and one PackSnData is built per label from a
 * single batched item lookup. For serial-numbered items, each lowest label must also have an
 * in-stock serial record in this warehouse. Those records then fill in LPN, location and onhand
 * details. For the 位置跟踪 model, replacement package numbers are added from CheckPackOnhandView.
 */
using CYVIVO.Api;
using CYVIVO.Core.Common;
using CYVIVO.Core.Items;
using CYVIVO.Core.Warehouses;
using CYVIVO.DataSync;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.Items;
using CYVIVO.Oauth2Request;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Shipment.Interfaces.Data;
using CYVIVO.WMS.Shipment.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public partial class ShipmentController : DomainController, IShipmentService
    {
        [ApiService("整单拣货：获取对应整单拣货标签数据")]
        [return: ApiReturn("返回整单拣货标签数据：WholeScanLabelReturnData")]
        public virtual WholeScanLabelReturnData WholeBillScanSn(
            [ApiParameter("仓库Id", false)]double warehouseId,
            [ApiParameter("SO单号", false)]string soNo,
            [ApiParameter("标签", false)]string sn)
        {
            // The scanned value is echoed back so the caller can match the reply to its scan.
            var rst = new WholeScanLabelReturnData();
            rst.ScanNo = sn;
            var labelServie = AppRuntime.Service.Resolve<PackingLabelExService>();
            var label = labelServie.GetLabelBaseData(sn, false);
            ValidateNoParentLabel(label, sn);

            var shippingOrderController = AppRuntime.Service.Resolve<ShippingOrderController>();
            shippingOrderController.CheckWarehouseReturnPcb(sn);

            // Every later step works on these lowest-level records rather than on the scanned
            // label, so at least one of them must carry an item.
            var labelBaseDatas = labelServie.GetLowestLabelBaseDataExts(sn);
            //--避免labelBaseDatas条数大于1时候
            if (labelBaseDatas.FirstOrDefault(f => f.ItemId > 0) == null)
                throw new ValidationException("条码错误，最下级标签没有物料".L10N());

            // Items are fetched once for all distinct ids and keyed by Id, so the per-label loop
            // below does dictionary lookups instead of service calls.
            var itemIds = labelBaseDatas.Where(a => a.ItemId > 0).Select(f => f.ItemId.Value).Distinct().ToList();
            var itemDic = AppRuntime.Service.Resolve<ItemController>().GetItemList(itemIds, null).ToDictionary(p => p.Id, p => p);
            labelBaseDatas.ForEach(p =>
            {
                // Any lowest label without an item still aborts the whole scan, even when another
                // label passed the check above.
                if (p.ItemId <= 0)
                    throw new ValidationException("条码[{0}]物料为空".L10nFormat(p.No));
                var item = itemDic.GetValue<CYVIVO.Items.Item>(p.ItemId, null);
                var packSnData = new PackSnData
                {
                    ItemCode = item.Code,
                    ItemExtPropName = p.ItemExtPropName,
                    ItemId = p.ItemId,
                    ItemPackageRuleId = p.ItemPackageRuleId,
                    No = p.No,
                    LabelId = p.Id,
                    LotCode = p.Lot,
                    Qty = p.Qty,
                    PackingTypeId = p.PackingTypeId,
                };
                rst.PackSnDatas.Add(packSnData);
            });
            // Stock settings are read only for the first label's item, and the serial rules below
            // are applied to every label on that basis.
            var itemId = labelBaseDatas.FirstOrDefault(f => f.ItemId > 0).ItemId.Value;
            var itemInfo = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemId, null);
            if (itemInfo.IsSerialNumber.GetValueOrDefault())
            {
                //--再次判断是否是机内动态
                var labelSns = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnLocationDatas(labelBaseDatas.Select(f => f.No).ToList(), new List<SNState>() { SNState.入库 });//--这里获取是否是盒子内第一级
                // Each lowest label needs a 入库 serial record in this warehouse; for example, 3
                // labels with only 2 matching records in this warehouse throws.
                if (labelSns.Count(f => f.WarehouseId == warehouseId) != labelBaseDatas.Count)
                    throw new ValidationException("最下级标签在序列号状态表不是入库或该标签不在当前仓库".L10N());
                var isLoc = itemInfo.SerialModel == SerialModel.位置跟踪;
                // The flag is set from the 位置跟踪 model, not merely from the item being
                // serial-numbered.
                rst.IsSerialNumber = isLoc;
                var locIds = labelSns.Where(p => p.StorageLocationId > 0).Select(p => p.StorageLocationId.Value).Distinct().ToList();
                var locDic = new Dictionary<double, EntityBaseData>();
                if (locIds.Any())
                {
                    locDic = AppRuntime.Service.Resolve<WarehouseController>().GetLocationBaseDataDic(locIds);
                }
                rst.PackSnDatas.ForEach(p =>
                {
                    var labelSn = labelSns.First(f => f.Sn == p.No);
                    EntityBaseData loc = null;
                    if (labelSn.StorageLocationId.HasValue)
                    {
                        // If the location id is not in the dictionary, loc stays null and
                        // LocationCode is left null.
                        locDic.TryGetValue(labelSn.StorageLocationId.Value, out loc);
                    }
                    p.Lpn = labelSn.Lpn;
                    p.LocationCode = loc?.Code;
                    p.OnhandState = labelSn.OnhandState.ToLabel();
                    p.ProjectNo = labelSn.ProjectNo;
                    p.StorerCode = labelSn.StorerCode;
                    p.TaskNo = labelSn.TaskNo;
                    p.IsLocationSn = isLoc;
                });
                if (itemInfo.SerialModel == SerialModel.位置跟踪)
                {
                    rst.ReplacePackageNos = CheckPackOnhandView(soNo, sn);
                }
            }
            return rst;
        }
    }
}
