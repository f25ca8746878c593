/*
 * Prepares a DataTraceFinInspBill for printing and adds two signature fields, for the inspector
 * and the auditor. GetPropertys declares the two extra field names for the bill type only, and
 * ConverterData appends the two matching values, signature photo paths looked up by employee id,
 * in the same order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.DataTrace.Business.Common;
using CYVIVO.Services;

namespace CYVIVO.DataTrace.Business.DataTraceFinInspBills
{
    /// <summary>
    /// 成品检验记录
    /// </summary>
    [DisplayName("追溯-成品检验记录打印")]
    public class DataTraceFinInspBillPrintable : BillPrintable<DataTraceFinInspBill>
    {
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            var result = base.GetPropertys(type).ToList();
            // The extra names are added only when the bill type itself is requested, so field
            // lists for other types stay the same as the base list.
            if (type == typeof(DataTraceFinInspBill))
            { 
                result.Add("检验员签名");
                result.Add("审核人签名");
            }
            return result;
        }
        /// <summary>
        /// 数据打印转换
        /// </summary>
        /// <param name="data">数据</param>
        /// <returns>转换结果</returns>
        public override string ConverterData(object data)
        {
            // Starts from the base conversion so the two signature values follow the standard
            // fields in print order.
            StringBuilder builder = new StringBuilder(base.ConverterData(data));
            var dataTraceFinInspBill = data as DataTraceFinInspBill;
            // For any object that is not a DataTraceFinInspBill, including null, the result is
            // just the base output.
            if (dataTraceFinInspBill != null)
            {
                // The inspector's path comes first and is followed by Separator, matching the
                // order of the names added in GetPropertys.
                var photoFilePath = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetSingPhotoByEmployeeId(dataTraceFinInspBill.InspectorId);
                builder.Append(photoFilePath + this.Separator);
                var photoFilePath2 = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetSingPhotoByEmployeeId(dataTraceFinInspBill.AuditorId);
                // The auditor's path is appended last with no trailing separator.
                builder.Append(photoFilePath2);
            }
            return builder.ToString();
        }

    }
}
