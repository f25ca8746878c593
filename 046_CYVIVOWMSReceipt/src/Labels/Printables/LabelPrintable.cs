/*
 * Turns a PackingLabelEx into one separator-delimited text record for label printing, in two
 * variants: one built on LabelPrintable and one on BillPrintable. In each class, GetPropertys
 * appends 18 field names after the base class's names, and ConverterData appends 18 values in the
 * same order after the base class's string, so the name at a given position describes the value at
 * that position. ConverterData also resolves CommonController and AsnController through Context to
 * fetch supplier production data and ASN delivery detail for the label. Both classes add the same
 * names, values and formats.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Common.Prints;
using CYVIVO.Core.Labels;
using CYVIVO.CSM.Customers;
using CYVIVO.EventMessages.WMS.Data;
using CYVIVO.Inventory.Commom;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.WMS.Common;
using CYVIVO.Core.Common.Controllers;

namespace CYVIVO.WMS.Receipt.Labels.Printables
{
    /// <summary>
    /// Printable for packing labels whose leading fields come from LabelPrintable.
    /// </summary>
    [Serializable]
    [DisplayName("标签条码")]
    public class LabelNoPrintable : LabelPrintable<PackingLabelEx>
    {
        /// <summary>
        /// The 18 names added here must stay in the same order as the values ConverterData appends,
        /// because positions pair each name with its value. Adding, removing or moving a name
        /// without the matching value shifts every later column.
        /// </summary>
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            var result = base.GetPropertys(type).ToList();
            result.Add("SupplierCode");
            result.Add("SupplierName");
            result.Add("ItemCode");
            result.Add("ItemName");
            result.Add("ItemSpecificationModel");
            result.Add("UnitName");
            result.Add("ErpWarehouse");
            result.Add("ProductDate");
            result.Add("InvalidDateStr");
            result.Add("ProductDepartment");
            result.Add("ItemNameEn");
            result.Add("ItemSpecificationEn");
            result.Add("ItemEnglishDescription");
            result.Add("SuitModel");
            result.Add("OemSituation");
            result.Add("SupplierProdBatch");
            result.Add("SupplierProdTime");
            result.Add("FileVersion");
            return result;
        }

        /// <summary>
        /// Each added value is followed by Separator, including the last one, so the record ends
        /// with a separator. A null anywhere in a ?. chain concatenates as an empty string, so that
        /// field is left blank but the field count does not change.
        /// </summary>
        public override string ConverterData(object data)
        {
            var result = base.ConverterData(data);
            var item = data as PackingLabelEx;
            // The production date keeps the time of day, while the invalid date on the next line
            // keeps only the date. Either one becomes an empty string when it has no value.
            var productionDate = (item as PackingLabel).ProductionDate != null ? (item as PackingLabel).ProductionDate.Value.ToString("yyyy/MM/dd HH:mm:ss") : string.Empty;
            var invalidDate = (item as PackingLabel).InvalidDate != null ? (item as PackingLabel).InvalidDate.Value.ToString("yyyy/MM/dd") : string.Empty;
            // Both lookups use the label's AsnNo and DeliveryLineNo, so each converted label makes
            // two controller calls.
            AsnDeliverySupplierProdModel supplierBatch = Context.Resolve<CommonController>().GetSupplierProdData(item?.AsnNo, item?.DeliveryLineNo);
            AsnDeliveryDetail asnDeliveryDetail = Context.Resolve<AsnController>().GetAsnDeliveryDetail(item?.AsnNo, item?.DeliveryLineNo);
            // The supplier production time is written as a date only, or as null when absent,
            // which concatenates as an empty field.
            return result + item?.Supplier?.Code + Separator
                   + item?.Supplier?.Name + Separator
                   + item?.Item?.Code + Separator
                   + item?.Item?.Name + Separator
                   + item?.Item?.SpecificationModel + Separator
                   + item?.Item?.Unit?.Name + Separator
                   + item?.Item?.ItemErpWarehouse?.Name + Separator
                   + productionDate + Separator
                   + invalidDate + Separator
                   + item?.ProductDepartment?.Name + Separator
                   + item?.Item?.EnName + Separator
                   + item?.Item?.EnSpecification + Separator
                   + item?.Item?.EnglishDescription + Separator
                   + item?.Item?.SuitModel + Separator
                   + item?.Customer?.OemSituation + Separator
                   + supplierBatch?.SupplierProdBatch + Separator
                   + (supplierBatch?.SupplierProdTime != null ? supplierBatch.SupplierProdTime.GetValueOrDefault().ToString("yyyy/MM/dd"):null) + Separator
                   + asnDeliveryDetail?.FileVersion + Separator;
        }
    }
    
    /// <summary>
    /// Gives the same added fields as LabelNoPrintable, but the leading names and values come from
    /// BillPrintable instead of LabelPrintable.
    /// </summary>
    [Serializable]
    [DisplayName("标签条码(门户)")]
    public class LabelBillPrintable : BillPrintable<PackingLabelEx>
    {
        /// <summary>
        /// Keep this list identical in content and order to the value sequence in this class's
        /// ConverterData.
        /// </summary>
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            var result = base.GetPropertys(type).ToList();
            result.Add("SupplierCode");
            result.Add("SupplierName");
            result.Add("ItemCode");
            result.Add("ItemName");
            result.Add("ItemSpecificationModel");
            result.Add("UnitName");
            result.Add("ErpWarehouse");
            result.Add("ProductDate");
            result.Add("InvalidDateStr");
            result.Add("ProductDepartment");
            result.Add("ItemNameEn");
            result.Add("ItemSpecificationEn");
            result.Add("ItemEnglishDescription");
            result.Add("SuitModel");
            result.Add("OemSituation");
            result.Add("SupplierProdBatch");
            result.Add("SupplierProdTime");
            result.Add("FileVersion");
            return result;
        }

        /// <summary>
        /// Builds the same appended sequence as LabelNoPrintable.ConverterData, with the same date
        /// formats and trailing separator, after BillPrintable's base output.
        /// </summary>
        public override string ConverterData(object data)
        {
            var result = base.ConverterData(data);
            var item = data as PackingLabelEx;
            var productionDate = (item as PackingLabel).ProductionDate != null ? (item as PackingLabel).ProductionDate.Value.ToString("yyyy/MM/dd HH:mm:ss") : string.Empty;
            var invalidDate = (item as PackingLabel).InvalidDate != null ? (item as PackingLabel).InvalidDate.Value.ToString("yyyy/MM/dd") : string.Empty;
            AsnDeliverySupplierProdModel supplierBatch = Context.Resolve<CommonController>().GetSupplierProdData(item?.AsnNo, item?.DeliveryLineNo);
            AsnDeliveryDetail asnDeliveryDetail = Context.Resolve<AsnController>().GetAsnDeliveryDetail(item?.AsnNo, item?.DeliveryLineNo);
                // Concatenation order must match GetPropertys above. For example, the 16th added
                // value is SupplierProdBatch, matching the 16th added name.
                return result + item?.Supplier?.Code + Separator
                   + item?.Supplier?.Name + Separator
                   + item?.Item?.Code + Separator
                   + item?.Item?.Name + Separator
                   + item?.Item?.SpecificationModel + Separator
                   + item?.Item?.Unit?.Name + Separator
                   + item?.Item?.ItemErpWarehouse?.Name + Separator
                   + productionDate + Separator
                   + invalidDate + Separator
                   + item?.ProductDepartment?.Name + Separator
                   + item?.Item?.EnName + Separator
                   + item?.Item?.EnSpecification + Separator
                   + item?.Item?.EnglishDescription + Separator
                   + item?.Item?.SuitModel + Separator
                   + item?.Customer?.OemSituation + Separator
                   + supplierBatch?.SupplierProdBatch + Separator
                   + (supplierBatch?.SupplierProdTime != null ? supplierBatch.SupplierProdTime.GetValueOrDefault().ToString("yyyy/MM/dd") : null) + Separator
                   + asnDeliveryDetail?.FileVersion + Separator;
        }
    }
}
