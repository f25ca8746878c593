/*
 * Print adapter for ProductAllowPassBill that adds two signature columns after the base fields.
 * For each bill, it appends the quality auditor's signature data and then the compliance auditor's
 * to the base row text.
 */
using CYVIVO.Common.Prints;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using CYVIVO.DataTrace.Business.Common;
using CYVIVO.WorkFlow.Base.Common;
using CYVIVO.Common;
using CYVIVO.WorkFlow.Base;
using CYVIVO.EventMessages;
using CYVIVO.Services;

namespace CYVIVO.DataTrace.Business.ProductAllowPass
{
    [DisplayName("追溯-放行记录表打印")]
    public class ProductAllowPassBillPrintable : BillPrintable<ProductAllowPassBill>
    {
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            var field = base.GetPropertys(type).ToList();
            if (type == typeof(ProductAllowPassBill))
            {
                // The two names are added in the same order in which ConverterData appends the
                // signatures, so columns and values line up.
                field.Add("品管签名");
                field.Add("合规人签名");
            }
            return field;
        }
        public override string ConverterData(object data)
        {
            var sb = new StringBuilder(base.ConverterData(data));
            var bill = data as ProductAllowPassBill;
            if (bill != null)
            {
                string qualitySign = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetSingPhotoByEmployeeId(bill.QualityAuditorId);
                // Separator is written only between the two signatures, and data that is not a
                // ProductAllowPassBill gets the base text alone.
                sb.Append(qualitySign + Separator);

                string policySign = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetSingPhotoByEmployeeId(bill.PolicyAuditorId);
                sb.Append(policySign);
            }

            return sb.ToString();
        }
    }
}
