/*
 * Extends label printing with warehouse columns for Container and with item and lot columns for
 * ContainerRecord. GetPropertys adds the column names, and ConverterData appends the matching
 * values in the same order, each followed by Separator.
 */
using CYVIVO.Common.Prints;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace CYVIVO.WMS.Containers
{
    [Serializable]
    [DisplayName("容器载具打印")]
    public class ContainerPrintable : LabelPrintable<Container>
    {
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            var propertyList = base.GetPropertys(type).ToList();
            // Other types, and the default null type, get only the base columns.
            if (type == typeof(Container))
            {
                propertyList.Add("WarehouseCode");
                propertyList.Add("WarehouseName");
            }
            if (type == typeof(ContainerRecord))
            {
                propertyList.Add("ItemCode");
                propertyList.Add("ItemName");
                propertyList.Add("ItemSpecificationModel");
                propertyList.Add("ItemUnitName");
                propertyList.Add("LotCode");
            }
            return propertyList;
        }
        /// <summary>
        /// A value must be appended here at the same position as its name in GetPropertys, or the
        /// printed columns shift. A missing warehouse, item, unit or lot yields an empty value
        /// between separators, since the null-conditional gives null and concatenation treats it as
        /// empty.
        /// </summary>
        public override string ConverterData(object data)
        {
            var printData = base.ConverterData(data);
            if (data is Container)
            {
                var dataType = data as Container;
                if (dataType != null)
                {
                    printData = printData + dataType.Warehouse?.Code + Separator + dataType.Warehouse?.Name + Separator;
                }
            }
            if (data is ContainerRecord)
            {
                var dataType = data as ContainerRecord;
                if (dataType != null)
                {
                    printData = printData + dataType.Item?.Code + Separator + dataType.Item?.Name + Separator + dataType.Item?.SpecificationModel + Separator + dataType.Item?.Unit?.Name + Separator + dataType.Lot?.Code + Separator;
                }
            }
            return printData;
        }
    }
}
