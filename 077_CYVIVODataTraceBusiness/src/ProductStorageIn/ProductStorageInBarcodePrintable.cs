/*
 * Extends bill printing for DataTraceProductStorageInBarcode by adding SignImg to that type's
 * property names and appending a sign image value, looked up by the row's trace main data id, to
 * the converted data.
 */
namespace CYVIVO.DataTrace.Business.ProductStorageIn
{
    using CYVIVO.DataTrace.Business.Common;
    using CYVIVO.Common.Prints;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Text;
    using System;

    /// <summary>
    /// 成品入库重写打印
    /// </summary>
    [DisplayName("追溯-成品入库打印")]
    public class ProductStorageInBarcodePrintable : BillPrintable<DataTraceProductStorageInBarcode>
    {
        /// <summary>
        /// 获取属性
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            var propertys = base.GetPropertys(type).ToList();
            // Other types get the base property list unchanged; only the barcode type gains
            // SignImg.
            if (type == typeof(DataTraceProductStorageInBarcode))
            {
                propertys.Add("SignImg");
            }
            return propertys;
        }

        /// <summary>
        /// 数据转化
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override string ConverterData(object data)
        {
            var resultBuilder = new StringBuilder(base.ConverterData(data));

            // For any other data type the base conversion is returned as is; for a barcode row the
            // GetSignImg result is appended straight after the base text with no separator.
            if (data is DataTraceProductStorageInBarcode draceProductStorageIn)
            {
                var mainDataId = draceProductStorageIn.TraceMainDataId;
                var imgUrl = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetSignImg<DataTraceProductStorageInBarcode>(mainDataId);
                resultBuilder.Append(imgUrl);
            }
            return resultBuilder.ToString();
        }
    }
}
