/*
 * Prepares CalronexSilkLabel entities for printing by extending the base printable's field list
 * and data string. GetPropertys appends two field names for that type, and ConverterData appends
 * two values in the same order, the item name and the production usage plan name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Common.Prints;
using CYVIVO.Items;
using CYVIVO.Packages.Packings;
using CYVIVO.Services;

namespace CYVIVO.WMS.Labels
{
    /// <summary>
    /// 施河草丝标签打印
    /// </summary>
    [Serializable]
    [DisplayName("施河草丝标签打印")]
    public class CalronexSilkLabelPrintable : LabelPrintable<CalronexSilkLabel>
    {
        /// <summary>
        /// Each appended value is followed by this character.
        /// </summary>
        public override char Separator { get => '▒'; }

        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            var s = base.GetPropertys(type).ToList();
            if (type == typeof(CalronexSilkLabel))
            {
                s.Add("P_ItemName");
                s.Add("P_ProductionSchemeName");
            }
            return s;
        }

        public override string ConverterData(object data)
        {
            string s = base.ConverterData(data);
            if (data is CalronexSilkLabel)
            {
                var entity = data as CalronexSilkLabel;
                if (entity != null)
                {
                    var item = AppRuntime.Service.Resolve<ItemController>().GetItem(entity.ItemCode);
                    var pus = AppRuntime.Service.Resolve<ProductionUsagePlanController>().GetProductionUsagePlan(entity.ProductionSchemeCode);
                    // If a lookup returns null, the null-conditional yields null and concatenation
                    // treats it as empty, so only the separator is added and the field count stays
                    // two.
                    s += (item?.Name) + Separator;
                    s += pus?.Name + Separator;
                }
            }
            return s;
        }
    }
}
