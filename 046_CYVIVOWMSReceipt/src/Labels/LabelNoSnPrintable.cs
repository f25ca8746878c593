/*
 * Describes one printable row for a serial-number packing label as two matching parts.
 * GetPropertys adds fifteen field names to the base list, and ConverterData adds fifteen values in
 * the same order, each followed by Separator, so both lists must be changed together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using CYVIVO.Common.Prints;
using CYVIVO.Core.Labels;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Receipt.Labels
{
    /// <summary>
    /// 标签序列号条码数据
    /// </summary>
    [Serializable, DisplayName("标签序列号条码")]
    public class LabelNoSnPrintable : LabelPrintable<PackingLabelSn>
    {
        /// <summary>
        /// Position matters: the Nth name added here describes the Nth value that ConverterData
        /// appends, for example "LocationCode" matches StorageLocation.Code and "No" matches Sn.
        /// </summary>
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            var list = base.GetPropertys(type).ToList();
            list.Add("SupplierCode");
            list.Add("SupplierName");
            list.Add("ItemCode");
            list.Add("ItemName");
            list.Add("ItemSpecificationModel");
            list.Add("UnitName");
            list.Add("ErpWarehouse");
            list.Add("ProductDate");
            list.Add("LocationCode");
            list.Add("ProductBatch");
            list.Add("BatchQty");
            list.Add("Qty");
            list.Add("BoxNo");
            list.Add("PrintTimes");
            list.Add("No");
            return list;
        }

        public override string ConverterData(object data)
        {
            var str = base.ConverterData(data);
            var pakingLabel = data as PackingLabelSn;
            // When PackingLabelId is zero or negative, only the base string is returned, without
            // the fifteen extra values, so the row is shorter than the names list.
            if (pakingLabel.PackingLabelId > 0)
            {
                // A missing production date becomes an empty field, so the column count stays the
                // same; 5 March 2024 at 08:30 is written as "2024/03/05 08:30:00".
                var productDate = pakingLabel.PackingLabel.ProductionDate.HasValue ? pakingLabel.PackingLabel.ProductionDate.Value.ToString("yyyy/MM/dd HH:mm:ss") : string.Empty;
                // Null-conditional links such as Supplier?.Code give null, which string
                // concatenation writes as an empty field. Location comes from the serial row
                // itself, not from PackingLabel.
                str += pakingLabel.PackingLabel.Supplier?.Code + this.Separator
                   + pakingLabel.PackingLabel.Supplier?.Name + this.Separator
                   + pakingLabel.PackingLabel.Item?.Code + this.Separator
                   + pakingLabel.PackingLabel.Item?.Name + this.Separator
                   + pakingLabel.PackingLabel.Item?.SpecificationModel + this.Separator
                   + pakingLabel.PackingLabel.Item?.Unit?.Name + this.Separator
                   + pakingLabel.PackingLabel.Item?.ItemErpWarehouse?.Name + this.Separator
                   + productDate + this.Separator
                   + pakingLabel.StorageLocation?.Code + this.Separator
                   + pakingLabel.PackingLabel.ProductBatch + this.Separator
                   + pakingLabel.PackingLabel.BatchQty.ToString() + this.Separator
                   + pakingLabel.PackingLabel.Qty.ToString() + this.Separator
                   + pakingLabel.PackingLabel.BoxNo + this.Separator
                   + pakingLabel.PackingLabel.PrintTimes + this.Separator
                   + pakingLabel.Sn + this.Separator;
            }
            return str;
        }
    }
}
