using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.SystemExtension;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Articles;
using CYVIVO.WMS.Shipment;

namespace CYVIVO.WMS.Shipment.Printables
{
    /// <summary>
    /// 发运单条码
    /// </summary>
    [DisplayName("发运单条码")]
    [Serializable]
    public class ShippingOrderLabelPrintable : LabelPrintable<ShippingOrderAssign>
    {
        /// <summary>
        /// Unlike the bill printable, these names are added for every type. Each one lines up by
        /// position with a value ConverterData appends, so both lists change together.
        /// </summary>
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            var list = base.GetPropertys(type).ToList();
            list.Add("R_ItemCode");
            list.Add("R_ItemName");
            list.Add("R_ItemSpecificationModel");
            list.Add("R_UnitCode");
            list.Add("R_UnitName");
            list.Add("R_SourceLocationName");
            list.Add("R_SourceLotCode");
            list.Add("R_PickingLocationName");
            list.Add("R_TargetLocationName");
            list.Add("R_AssignerCode");
            list.Add("R_PickerCode");
            list.Add("R_AliasCode");
            list.Add("R_AliasName");
            list.Add("R_AliasSpecification");
            list.Add("R_AliasUnit");
            list.Add("R_CustomerCode");
            list.Add("R_CustomerName");
            list.Add("R_SupplierCode");
            list.Add("R_SupplierName");
            list.Add("R_EnterpriseCode");
            list.Add("R_EnterpriseName");
            list.Add("R_Contacts");
            list.Add("R_ContactsNumber");
            list.Add("R_Connecter");
            list.Add("R_Address");
            list.Add("R_CollectCompany");
            list.Add("R_BillNo");
            list.Add("R_ProductBatch");
            list.Add("R_PickingProductBatch");
            list.Add("R_LotAtt09");
            list.Add("R_PickingLotAtt09");
            list.Add("R_ProductType");
            list.Add("R_ShipperName");
            return list;
        }

        public override string ConverterData(object data)
        {
            string result = base.ConverterData(data);
            var assignData = data as ShippingOrderAssign;
            // Every field below needs both the assignment and its shipping order. If either is
            // missing, only the base output is returned and these columns are absent.
            ShippingOrder mainData = assignData?.ShippingOrder;

            string clientItemCode = string.Empty;
            string clientItemName = string.Empty;
            string clientItemSpecificationModel = string.Empty;
            string clientItemUnitName = string.Empty;
            // Alias columns stay empty unless the order has a customer and that customer has an
            // alias for this item.
            if (assignData != null && mainData != null && assignData.ShippingOrder.CustomerId.HasValue)
            {
                var itemCusotmercodealias = AppRuntime.Service.Resolve<Common.ItemExtController>()
                .GetItemCusotmerAlias(assignData.ItemId, assignData.ShippingOrder.CustomerId.Value);

                if (itemCusotmercodealias != null)
                {
                    clientItemCode = itemCusotmercodealias.CodeAlias;
                    clientItemName = itemCusotmercodealias.NameAlias;
                    clientItemSpecificationModel = itemCusotmercodealias.SpecificationAlias;
                    clientItemUnitName = itemCusotmercodealias.UnitName;
                }
            }

            if (assignData != null && mainData != null)
            {
                // Values follow the GetPropertys order. ProductBatch and PickingProductBatch take
                // LotAtt04 of the source and picking lots, and the LotAtt09 pair works the same
                // way. BillNo is the shipping order number. A null link yields an empty column
                // without shifting the rest.
                result += assignData.Item?.Code + Separator + assignData.Item?.Name + Separator + assignData.Item?.SpecificationModel + Separator +
                assignData.Item?.Unit?.Code + Separator + assignData.Item?.Unit?.Name + Separator + assignData.SourceStorageLocation?.Name + Separator + assignData.Lot?.Code + Separator + assignData.PickingStorageLocation?.Name + Separator + assignData.TargetStorageLocation?.Name + Separator + assignData.Assigner?.Code + Separator + assignData.Picker?.Code + Separator
                    + clientItemCode + Separator + clientItemName + Separator + clientItemSpecificationModel + Separator + clientItemUnitName + Separator
                    + mainData.Customer?.Code + Separator + mainData.Customer?.Name + Separator + mainData.Supplier?.Code + Separator + mainData.Supplier?.Name + Separator +
                    mainData.Enterprise?.Code + Separator + mainData.Enterprise?.Name + Separator + mainData.Contacts + Separator + mainData.ContactsNumber + Separator +
                    mainData.Connecter + Separator + mainData.Address + Separator + mainData.CollectCompany + Separator + mainData.No + Separator + assignData.Lot?.LotAtt04 + Separator + assignData.PickingLot?.LotAtt04 + Separator + assignData.Lot?.LotAtt09 + Separator + assignData.PickingLot?.LotAtt09 + Separator + assignData.ShippingOrderDetail?.ProductType.ToLabel() + Separator + assignData.Shipper?.Name + Separator;
            }
            return result;
        }
    }
}
