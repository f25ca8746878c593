/*
 * Sow station label printable that extends the base printable field list and the per-object data
 * line. GetPropertys adds station or sow-resource field names depending on the requested type.
 * ConverterData appends the matching values after the base output, each followed by Separator.
 * Both methods add their fields in the same order: warehouse code, warehouse name, type and
 * category for stations, then shipping order number and state for resources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

using CYVIVO.Domain;

using CYVIVO.Common.Prints;


namespace CYVIVO.WMS.Shipment.WavePlans.Printables
{
    /// <summary>
    /// 播种工位标签
    /// </summary>
    [Serializable]
    [DisplayName("播种工位标签")]
    public class SowStationPrintable : LabelPrintable<SowStation>
    {
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            List<string> propertys = base.GetPropertys(type).ToList();

            // Fields are added only when the type matches exactly; a null type returns just the
            // base list.
            if (type == typeof(SowStation))
            {
                propertys.Add(nameof(SowStation.R_WarehouseCode));
                propertys.Add(nameof(SowStation.R_WarehouseName));
                propertys.Add(nameof(SowStation.R_SowStationType));
                propertys.Add(nameof(SowStation.R_SowStationCategory));
            }
            if (type == typeof(SowResources))
            {
                propertys.Add(nameof(SowResources.R_ShippingOrderNo));
                propertys.Add(nameof(SowResources.R_StateLabel));
            }

            return propertys;
        }

        public override string ConverterData(object data)
        {
            // The base output comes first, so the extra values sit after the base fields.
            string repair = base.ConverterData(data);
            if (data is SowStation station)
            {
                // A missing warehouse gives an empty value, but its separator is still written, so
                // later fields keep their positions.
                repair = $"{repair}" +
                    $"{station.Warehouse?.Code}{Separator}" +
                    $"{station.Warehouse?.Name}{Separator}" +
                    $"{station.SowStationType.ToLabel()}{Separator}" +
                    $"{station.SowStationCategory.ToLabel()}{Separator}";
            }
            if (data is SowResources sow)
            {
                // The same holds for a missing shipping order: its number is empty, followed by
                // the separator.
                repair = $"{repair}" +
                    $"{sow.ShippingOrder?.No}{Separator}" +
                    $"{sow.State.ToLabel()}{Separator}";
            }
            return repair;
        }
    }
}
