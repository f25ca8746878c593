/*
 * Extends the generic bill print entity for packing requirement bills, appending two customer
 * columns (code, then name) to both the property name list and each converted data row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Common.Prints;
using CYVIVO.WMS.Shipment.PackingRequireBills;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
    /// <summary>
    /// 装箱需求单打印实体
    /// </summary>
    [Serializable, DisplayName("装箱需求单打印实体")]
    public class PackingRequireBillPrintable : BillPrintable<PackingRequireBill>
    {
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            List<string>  property = base.GetPropertys(type).ToList();
            // The extra names are added only when the requested type is exactly
            // PackingRequireBill; any other type gets the base list unchanged.
            if (type == typeof(PackingRequireBill))
            {
                property.Add("R_CustomerCode");
                property.Add("R_CustomerName");
            }
            return property;
        }
        /// <summary>
        /// 打印数据转换处理
        /// </summary>
        /// <param name="data">需要打印的数据</param>
        /// <return>返回的数据为转换拼接好的字符串</return>
        public override string ConverterData(object data)
        {
            var dataStr = base.ConverterData(data);
            // Data of any other type makes this null, so the base string is returned unchanged.
            var printData = data as PackingRequireBill;
            if (printData != null)
            {
                // Values follow the same code-then-name order as the names added in GetPropertys;
                // a null Customer concatenates as empty text, so both separators still keep later
                // columns aligned.
                dataStr += printData.Customer?.Code + this.Separator + printData.Customer?.Name + this.Separator;
            }

            return dataStr;
        }
    }
}
