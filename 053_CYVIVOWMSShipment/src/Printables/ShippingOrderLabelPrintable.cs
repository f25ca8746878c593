/*
 * Produces label print data for a ShippingOrderAssign by extending the base label with 33 extra
 * columns. GetPropertys appends the R_ column names after the base names, and ConverterData
 * appends one value per column after the base data, each followed by Separator. Columns are
 * matched by position, so both methods must keep the same order and count. Alias columns come from
 * a customer-specific item alias that is looked up through an ItemExtController resolved from
 * AppRuntime.Service.
 */
using CYVIVO.Common.Prints;
using CYVIVO.WMS.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace CYVIVO.WMS.Shipment.Printables
{
    /// <summary>
    /// 发运单条码打印类
    /// </summary>
    [Serializable]
    [DisplayName("发运单条码")]
    public class ShippingOrderLabelPrintable : LabelPrintable<ShippingOrderAssign>
    {
        /// <summary>
        /// 获取属性，进行属性补填
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            // Copies the base names into a list so new names can be added after them; this mirrors
            // ConverterData, which also puts the base output first.
            List<string> res = base.GetPropertys(type).ToList();
            res.Add(nameof(ShippingOrderAssign.R_ItemCode));
            res.Add(nameof(ShippingOrderAssign.R_ItemName));
            res.Add(nameof(ShippingOrderAssign.R_ItemSpecificationModel));
            res.Add(nameof(ShippingOrderAssign.R_UnitCode));
            res.Add(nameof(ShippingOrderAssign.R_UnitName));
            res.Add(nameof(ShippingOrderAssign.R_SourceLocationName));
            res.Add(nameof(ShippingOrderAssign.R_SourceLotCode));
            res.Add(nameof(ShippingOrderAssign.R_PickingLocationName));
            res.Add(nameof(ShippingOrderAssign.R_TargetLocationName));
            res.Add(nameof(ShippingOrderAssign.R_AssignerCode));
            res.Add(nameof(ShippingOrderAssign.R_PickerCode));
            res.Add(nameof(ShippingOrderAssign.R_AliasCode));
            res.Add(nameof(ShippingOrderAssign.R_AliasName));
            res.Add(nameof(ShippingOrderAssign.R_AliasSpecification));
            res.Add(nameof(ShippingOrderAssign.R_AliasUnit));
            res.Add(nameof(ShippingOrderAssign.R_CustomerCode));
            res.Add(nameof(ShippingOrderAssign.R_CustomerName));
            res.Add(nameof(ShippingOrderAssign.R_SupplierCode));
            res.Add(nameof(ShippingOrderAssign.R_SupplierName));
            res.Add(nameof(ShippingOrderAssign.R_EnterpriseCode));
            res.Add(nameof(ShippingOrderAssign.R_EnterpriseName));
            res.Add(nameof(ShippingOrderAssign.R_Contacts));
            res.Add(nameof(ShippingOrderAssign.R_ContactsNumber));
            res.Add(nameof(ShippingOrderAssign.R_Connecter));
            res.Add(nameof(ShippingOrderAssign.R_Address));
            res.Add(nameof(ShippingOrderAssign.R_CollectCompany));
            res.Add(nameof(ShippingOrderAssign.R_BillNo));
            res.Add(nameof(ShippingOrderAssign.R_ProductBatch));
            res.Add(nameof(ShippingOrderAssign.R_PickingProductBatch));
            res.Add(nameof(ShippingOrderAssign.R_LotAtt09));
            res.Add(nameof(ShippingOrderAssign.R_PickingLotAtt09));
            res.Add(nameof(ShippingOrderAssign.R_ProductType));
            // This is the 33rd added name. It pairs with the Shipper name, the last value appended
            // in ConverterData.
            res.Add(nameof(ShippingOrderAssign.R_ShipperName));
            return res;
        }

        /// <summary>
        /// 转换数据成打印类
        /// </summary>
        /// <param name="data">数据</param>
        /// <returns>打印数据</returns>
        public override string ConverterData(object data)
        {
            // The base output must come first so that the appended values line up with the names
            // added after the base list in GetPropertys.
            var res = base.ConverterData(data);
            ShippingOrderAssign shippingOrderAssign = data as ShippingOrderAssign;
            ShippingOrder shippingOrder = shippingOrderAssign?.ShippingOrder;
            string codeAlias = string.Empty;
            string nameAlias = string.Empty;
            string specificationAlias = string.Empty;
            string unitName = string.Empty;
            // The alias lookup needs a customer, so with no CustomerId the four alias columns stay
            // as empty strings.
            if (shippingOrderAssign != null && shippingOrder != null && shippingOrderAssign.ShippingOrder.CustomerId.HasValue)
            {
                var srv = AppRuntime.Service.Resolve<ItemExtController>();
                var itmCusAlias = srv.GetItemCusotmerAlias(shippingOrderAssign.ItemId, shippingOrderAssign.ShippingOrder.CustomerId.Value);
                // With no alias record for this item and customer, the alias columns are still
                // written, just empty, which keeps later columns in place.
                if (itmCusAlias != null)
                {
                    codeAlias = itmCusAlias.CodeAlias;
                    nameAlias = itmCusAlias.NameAlias;
                    specificationAlias = itmCusAlias.SpecificationAlias;
                    unitName = itmCusAlias.UnitName;
                }
            }
            // If the assignment or its ShippingOrder is missing, none of the 33 values is
            // appended, and the result holds only the base output.
            if (shippingOrderAssign != null && shippingOrder != null)
            {
                // Each value is followed by Separator, including the last one, so the string ends
                // with a separator. For example, with ',' as separator, code "A1" and name "Bolt",
                // it grows by "A1,Bolt,". A null anywhere in a ?. chain interpolates as an empty
                // string, so the column stays in place.
                res += $"{shippingOrderAssign.Item?.Code}{this.Separator.ToString()}";
                res += $"{shippingOrderAssign.Item?.Name}{this.Separator.ToString()}";
                res += $"{shippingOrderAssign.Item?.SpecificationModel}{this.Separator.ToString()}";
                res += $"{shippingOrderAssign.Item?.Unit?.Code}{this.Separator.ToString()}";
                res += $"{shippingOrderAssign.Item?.Unit?.Name}{this.Separator.ToString()}";
                res += $"{shippingOrderAssign.SourceStorageLocation?.Name}{this.Separator.ToString()}";
                res += $"{shippingOrderAssign.Lot?.Code}{this.Separator.ToString()}";
                res += $"{shippingOrderAssign.PickingStorageLocation?.Name}{this.Separator.ToString()}";
                res += $"{shippingOrderAssign.TargetStorageLocation?.Name}{this.Separator.ToString()}";
                res += $"{shippingOrderAssign.Assigner?.Code}{this.Separator.ToString()}";
                res += $"{shippingOrderAssign.Picker?.Code}{this.Separator.ToString()}";
                // These four alias values fill the R_AliasCode, R_AliasName, R_AliasSpecification
                // and R_AliasUnit positions.
                res += $"{codeAlias}{this.Separator.ToString()}";
                res += $"{nameAlias}{this.Separator.ToString()}";
                res += $"{specificationAlias}{this.Separator.ToString()}";
                res += $"{unitName}{this.Separator.ToString()}";
                res += $"{shippingOrder.Customer?.Code}{this.Separator.ToString()}";
                res += $"{shippingOrder.Customer?.Name}{this.Separator.ToString()}";
                res += $"{shippingOrder.Supplier?.Code}{this.Separator.ToString()}";
                res += $"{shippingOrder.Supplier?.Name}{this.Separator.ToString()}";
                res += $"{shippingOrder.Enterprise?.Code}{this.Separator.ToString()}";
                res += $"{shippingOrder.Enterprise?.Name}{this.Separator.ToString()}";

                res += $"{shippingOrder.Contacts}{this.Separator.ToString()}";
                res += $"{shippingOrder.ContactsNumber}{this.Separator.ToString()}";
                res += $"{shippingOrder.Connecter}{this.Separator.ToString()}";
                res += $"{shippingOrder.Address}{this.Separator.ToString()}";
                res += $"{shippingOrder.CollectCompany}{this.Separator.ToString()}";
                res += $"{shippingOrder.No}{this.Separator.ToString()}";
                // LotAtt04 of the lot and of the picking lot fill the R_ProductBatch and
                // R_PickingProductBatch positions; the match is by position, not by name.
                res += $"{shippingOrderAssign.Lot?.LotAtt04}{this.Separator.ToString()}";
                res += $"{shippingOrderAssign.PickingLot?.LotAtt04}{this.Separator.ToString()}";
                res += $"{shippingOrderAssign.Lot?.LotAtt09}{this.Separator.ToString()}";
                res += $"{shippingOrderAssign.PickingLot?.LotAtt09}{this.Separator.ToString()}";
                // If ShippingOrderDetail is null, the ?. short-circuits before ToLabel is called,
                // and the ProductType column is empty.
                res += $"{shippingOrderAssign.ShippingOrderDetail?.ProductType.ToLabel()}{this.Separator.ToString()}";
                res += $"{shippingOrderAssign.Shipper?.Name}{this.Separator.ToString()}";
            }
            return res;
        }

    }
}
