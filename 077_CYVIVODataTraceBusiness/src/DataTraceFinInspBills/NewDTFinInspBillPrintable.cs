/*
 * Prints a DataTraceFinInspBill as a finished-product inspection sheet with two extra signature
 * fields, for the inspector and the auditor. GetPropertys adds the field names for the bill type
 * only, and ConverterData appends the matching signature photo paths in the same order; its output
 * matches DataTraceFinInspBillPrintable, and the two classes differ only in display name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using CYVIVO.Common.Prints;
using CYVIVO.DataTrace.Business.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;

namespace CYVIVO.DataTrace.Business.DataTraceFinInspBills
{
    /// <summary>
    /// 成品检验单
    /// </summary>
    [DisplayName("成品检验-成品检验单打印")]
    public class NewDTFinInspBillPrintable : BillPrintable<DataTraceFinInspBill>
    {
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            var result = base.GetPropertys(type).ToList();
            // Only the bill type gains the two signature names, so lists for other types are the
            // base list unchanged.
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
            // Base fields come first; the two signature paths are added after them.
            StringBuilder builder = new StringBuilder(base.ConverterData(data));
            var dataTraceFinInspBill = data as DataTraceFinInspBill;
            // Data that is not a DataTraceFinInspBill, including null, yields only the base
            // conversion.
            if (dataTraceFinInspBill != null)
            {
                // The inspector's signature photo path is followed by Separator so it stays a
                // separate field from the auditor's.
                var photoFilePath= AppRuntime.Service.Resolve<DataTraceBusinessController>().GetSingPhotoByEmployeeId(dataTraceFinInspBill.InspectorId);
                builder.Append(photoFilePath + this.Separator);
                var photoFilePath2 = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetSingPhotoByEmployeeId(dataTraceFinInspBill.AuditorId);
                // The auditor's path ends the output, matching the last name added in
                // GetPropertys.
                builder.Append(photoFilePath2);
            }
            return builder.ToString();
        }

    }
}
