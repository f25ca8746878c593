/*
 * Extends the base bill print output for DataTraceSamplingInspBill with the inspector's signature.
 * GetPropertys adds one extra field name for the bill type. ConverterData appends the signature
 * string, resolved from the bill's InspectorId, after the base conversion.
 */
namespace CYVIVO.DataTrace.Business.DataTraceSamplingInspBills
{
    using CYVIVO.Common.Prints;
    using CYVIVO.DataTrace.Business.Common;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Text;

    /// <summary>
    /// 过程检验记录资讯打印输出
    /// </summary>
    [DisplayName("追溯-过程检验记录打印")]
    public class DataTraceSamplingInspBillPrintable : BillPrintable<DataTraceSamplingInspBill>
    {
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            List<string> xStr = new List<string>();
            xStr.AddRange(base.GetPropertys(type));
            // Only the bill type gets the extra field, so for other types, or a null type, the
            // list equals the base list.
            if (type == typeof(DataTraceSamplingInspBill))
            {
                xStr.Add("检验员签名");
            }
            return xStr;
        }
        public override string ConverterData(object data)
        {
            StringBuilder sb = new StringBuilder(base.ConverterData(data));
            DataTraceSamplingInspBill bill = data as DataTraceSamplingInspBill;
            // Data that is not a DataTraceSamplingInspBill, including null, yields only the base
            // output.
            if (bill != null)
            {
                var xController = AppRuntime.Service.Resolve<DataTraceBusinessController>();
                //检验员签章输出
                string xSingeImgStr = xController.GetSingPhotoByEmployeeId(bill.InspectorId);
                sb.Append(xSingeImgStr);
            }

            return sb.ToString();
        }
    }
}
