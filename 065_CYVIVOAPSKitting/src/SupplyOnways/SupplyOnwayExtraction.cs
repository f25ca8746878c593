/*
 * Turns every stored in-transit supply record into a SupplyInfo for the MRP supply pool. The DAO
 * is resolved from the service container once, at construction. ExtractionSupplyInfos reads all
 * records and maps each record's SupplyType to an on-way SupplySourceType. It then copies the
 * document, item, property, date, quantity, warehouse, supplier and special-number fields, and
 * produces one SupplyInfo per record, in the order the DAO returns them.
 */
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.APS.Kitting.AlgorithmTemplates;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Attributes;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Supplys;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.APS.Kitting.SupplyOnways.Daos;
using CYVIVO.APS.Kitting.SupplyOnways.Models;
using CYVIVO.Items.ProductBoms;
using CYVIVO.Items.ProductBoms.Models;
using System.Collections.Generic;

namespace CYVIVO.APS.Kitting.SupplyOnways
{
    /// <summary>
    /// 在途供应数据
    /// </summary>
    [ExtractionPoint("在途信息", "收集在途信息的在途数量>0", false, 2)]
    public class SupplyOnwayExtraction : ISupplyExtraction
    {
        /// <summary>
        /// Resolved from AppRuntime's container in the parameterless constructor and shared by
        /// every extraction call on this instance.
        /// </summary>
        protected readonly SupplyOnwayDao _supplyOnwayDao;

        public SupplyOnwayExtraction()
        {
            _supplyOnwayDao = AppRuntime.Service.Resolve<SupplyOnwayDao>();
        }

        /// <summary>
        /// 获取供应在途数据
        /// </summary>
        /// <param name="mrpTemplate"></param>
        /// <returns></returns>
        public List<SupplyInfo> ExtractionSupplyInfos(MrpTemplate mrpTemplate)
        {
            //获取在途供应数据
            var supplyOnways = _supplyOnwayDao.GetAllSupplyOnwayInfo();
            // Holds exactly one entry per record returned, so an empty DAO result yields an empty
            // list rather than null.
            var supplyInfos = new List<SupplyInfo>();

            foreach (var item in supplyOnways)
            {
                SupplyInfo supply = new SupplyInfo(false);
                supply.SupplyId = item.Id;
                // PO, RECEIVING, REQ and INSPECTING each map to their own on-way source type; any
                // other value is treated as an on-way purchase order.
                switch (item.SupplyType)
                {
                    case SupplyType.PO:
                        supply.SupplyType = SupplySourceType.OnWayPurchaseOrder;
                        break;
                    case SupplyType.RECEIVING:
                        supply.SupplyType = SupplySourceType.OnWayWillInStock;
                        break;
                    case SupplyType.REQ:
                        supply.SupplyType = SupplySourceType.OnWayPurchaseRequest;
                        break;
                    case SupplyType.INSPECTING:
                        supply.SupplyType = SupplySourceType.OnWayWillTest;
                        break;
                    default:
                        supply.SupplyType = SupplySourceType.OnWayPurchaseOrder;
                        break;
                }
                supply.SourceOrder = item.DocNumber;
                supply.SourceOrderLine = item.DocLine;
                supply.ItemId = item.ItemId;
                supply.ItemExtProp = item.ItemExtProp;
                supply.ItemExtPropName = item.ItemExtPropName;
                // Built from the extension property string and item id already copied onto supply,
                // so ItemExtProp and ItemId must be assigned before this line.
                supply.PropertyInfoList = ItemPropertyExtension.ItemExtPropToList(supply.ItemExtProp, supply.ItemId);
                supply.SupplyDate = item.ExpectedDeliveryDate;
                // Quantity is carried over as-is; nothing is subtracted from it here.
                supply.AvailableQty = item.Quantity;
                supply.WarehouseId = item.WarehouseId;
                supply.WarehouseCode = item.WarehouseCode;
                supply.SupplierId = item.SupplierId;
                supply.SupplierCode = item.SupplierCode;
                supply.SpecialNo = item.SpecialNo;
                // Every in-transit supply gets the same priority value, 100.
                supply.Priority = 100;
                supplyInfos.Add(supply);
            }

            return supplyInfos;
        }
    }
}
