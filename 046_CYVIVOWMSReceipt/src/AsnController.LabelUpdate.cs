/*
 * Keeps WMS packing-label serial numbers in step with ASN receiving and put-away, and works out
 * which ERP warehouse a put-away should post to. UpdatePackingLabels chooses where the serial
 * numbers come from and which storage location they get by a numeric type code.
 * GetErpGroudingStorageLocation reads the ERP warehouse id from either the detail's receive
 * location or its put-away location.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Inspections;
using CYVIVO.WMS.Interfaces;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt.Trans;
using CYVIVO.Threading;
using CYVIVO.Warehouses;
using Item = CYVIVO.Items.Item;
using PurchaseOrder = CYVIVO.PO.PurchaseOrders.PurchaseOrder;
using PurchaseOrderDetail = CYVIVO.PO.PurchaseOrders.PurchaseOrderDetail;


namespace CYVIVO.WMS.Receipt
{
	public partial class AsnController : DomainController
	{

        /// <summary>
        /// 更新WMS收到标签中的对应的信息
        /// </summary>
        public virtual void UpdatePackingLabels(Asn asn, AsnDetail asnDetail, AsnDisk asnDisk, bool isQc,int type)
        {
            var asnService = AppRuntime.Service.Resolve<AsnService>();
            var packingLabelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            double? adviseStorageLocationId = null;
            // Types 0 and 1 are receiving cases that keep the warehouse and LPN on the labels;
            // types 2 and 3 are put-away cases. Any other type value changes nothing.
            if (type == 0)
            {
                adviseStorageLocationId = asnDisk.AdviseStorageLocationId;
                // Only the serial numbers under this disk's LPN are taken, with duplicates
                // removed.
                var sn = asnService.GetAsnSnByLpn(asnDetail.Id, asnDisk.Lpn).Select(p => p.SN).Distinct().ToList();
                packingLabelSnService.UpdatePackingLabelSns(sn, asn.WarehouseId, adviseStorageLocationId, asnDisk.Lpn,
                    true);
            }
            else if (type == 1)
            {
                // Takes every serial number recorded on the detail, without removing duplicates,
                // and assigns the detail's receive location.
                var snList = asnService.GetAsnSn(asnDetail.Id);
                var sn = snList.Select(s => s.SN).ToList();
                adviseStorageLocationId = asnDetail.ReceiveStorageLocationId;
                packingLabelSnService.UpdatePackingLabelSns(sn, asn.WarehouseId, adviseStorageLocationId,
                    asnDetail.Lpn, true);
            }
            else if (type == 2)
            {
                adviseStorageLocationId = asnDisk.GroundingStorageLocationId;
                List<SNState> snStates = new List<SNState>() { SNState.Receive, SNState.Qualified };
                // Only labels on this LPN that are still in Receive or Qualified state are moved.
                var snLocations =
                    AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnLocationDatasByLpn(asnDisk.Lpn, snStates);
                var sn = snLocations.Select(p => p.Sn).Distinct().ToList();
                // Put-away passes a null warehouse and an empty LPN, unlike the receiving
                // branches.
                packingLabelSnService.UpdatePackingLabelSns(sn, null, adviseStorageLocationId,
                    string.Empty, false, null, true);
                // The ASN's serial-number records are updated with the same list sent to the
                // labels.
                asnService.GroudingUpdateAsnSn(sn,asnDetail,null);
            }
            else if (type == 3)
            {
                // Same as type 2, but uses every serial number on the detail and the detail's own
                // put-away location.
                var snList = asnService.GetAsnSn(asnDetail.Id);
                var sn = snList.Select(s => s.SN).ToList();
                adviseStorageLocationId = asnDetail.GroudingStorageLocationId;
                packingLabelSnService.UpdatePackingLabelSns(sn, null, adviseStorageLocationId,
                    string.Empty, false, null, true);
                asnService.GroudingUpdateAsnSn(sn, asnDetail,null);
            }
        }
		#region 上架申请的相关数据填充

		/// <summary>
		/// 获取erp库位
		/// </summary>
		public virtual double? GetErpGroudingStorageLocation(AsnDetail asnDetail, double? stageId, bool isThrowErr = true)
		{
			// Starts at 0, so 0 is returned when neither location applies.
			double? erpGrounding = 0;
			// With a stage given and a non-temporary receive location, the receive location's ERP
			// warehouse is used.
			if (stageId != null && !asnDetail.ReceiveStorageLocation.IsTemporary)
			{
				erpGrounding = asnDetail?.ReceiveStorageLocation.ErpWarehouseId;
			}
			else
			{
				// Otherwise the put-away location is used only when its id is set and greater than
				// zero.
				if (asnDetail.GroudingStorageLocationId != null && asnDetail.GroudingStorageLocationId.Value > 0)
				{
					erpGrounding = asnDetail?.GroudingStorageLocation.ErpWarehouseId;
				}
			}
			return erpGrounding;
		}
		#endregion
	}
}
