/*
 * Print template for DataTracePreMaterialOrder that adds two signature images. GetPropertys
 * appends the names SignImg1 and SignImg2, and ConverterData appends the receiver's and then the
 * shipper's signature photo in that same order, each followed by the separator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using CYVIVO.Common.Prints;
using CYVIVO.DataTrace.Business.Common;
using CYVIVO.Services;

namespace CYVIVO.DataTrace.Business.DataTracePreMaterialOrders
{
    /// <summary>
    /// 打印模板
    /// </summary>
    [DisplayName("追溯-领料单打印")]
    public class PreMaterialOrderPrintable : BillPrintable<DataTracePreMaterialOrder>
    {
        /// <summary>
        /// 获取属性
        /// </summary>
        /// <param name="type">类型</param>
        /// <returns>属性集合</returns>
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            var propertys = base.GetPropertys(type).ToList();
            // Only the order type itself gets the two extra names; any other type keeps the base
            // list.
            if(type == typeof(DataTracePreMaterialOrder))
            {
                propertys.Add("SignImg1");
                propertys.Add("SignImg2");
            }
            return propertys;
        }

        public override string ConverterData(object data)
        {
            // Starts from the base conversion and appends the two photo values after it; a null
            // photo interpolates as an empty string, so the separator count stays the same.
            var result = new StringBuilder(base.ConverterData(data));
            if(data is DataTracePreMaterialOrder item)
            {
                var photo1 = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetSingPhotoByEmployeeId(item.ReceiveSignById);
                result.Append($"{photo1}{Separator.ToString()}");
                var photo2 = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetSingPhotoByEmployeeId(item.ShipSignById);
                result.Append($"{photo2}{Separator.ToString()}");
            }
            return result.ToString();
        }
    }
}
