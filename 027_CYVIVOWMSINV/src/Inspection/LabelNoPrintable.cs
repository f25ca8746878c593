/*
 * Adds supplier and item columns to packing label printing. GetPropertys appends six names for any
 * requested type, and ConverterData appends six values in the same order, each followed by
 * Separator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Common.Prints;
using CYVIVO.Packages.ItemLabels;

namespace CYVIVO.WMS.INV.Inspection
{
    /// <summary>
    /// 库存报检条码
    /// </summary>
    [Serializable]
    [DisplayName("库存报检标签条码")]
    public class LabelNoPrintable : BillPrintable<PackingLabel>
    {
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            var result = base.GetPropertys(type).ToList();
            // These six names are added whatever the type is, even when it is null.
            result.Add("SupplierCode");
            result.Add("SupplierName");
            result.Add("ItemCode");
            result.Add("ItemName");
            result.Add("ItemSpecificationModel");
            result.Add("UnitName");
            return result;
        }

        public override string ConverterData(object data)
        {
            var dt = base.ConverterData(data);
            // Data of any other type gets no values here, so only PackingLabel rows fill the six
            // listed columns.
            if (data is PackingLabel packingLabel)
            {
                // A missing supplier, item or unit yields empty text between separators, which
                // keeps every later value in its position.
                dt += string.Concat(packingLabel?.Supplier?.Code, Separator, packingLabel?.Supplier?.Name, Separator,
                    packingLabel?.Item?.Code, Separator, packingLabel?.Item?.Name, Separator,
                    packingLabel?.Item?.SpecificationModel, Separator, packingLabel?.Item?.Unit?.Name, Separator);
            }
            return dt;
        }
    }
}
