/*
 * Print template for the pack bill. It adds extra field names for the header and detail types, and
 * ConverterData appends their values after the base output, each followed by Separator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CYVIVO.Common.Prints;
using CYVIVO.DataTrace.Business.Common;
using System.ComponentModel;
using CYVIVO.Services;

namespace CYVIVO.DataTrace.Business.DataTraceWholePacks
{
    [DisplayName("成品检验-产品编号表打印")]
    public class NewDTWholePackBillPrintable : BillPrintable<DataTraceWholePack>
    {
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            var result = base.GetPropertys(type).ToList();
            // Header fields: recorder and reviewer signatures, then product name, specification
            // model, model code and model name.
            if (type == typeof(DataTraceWholePack))
            {
                result.Add("记录人签名");
                result.Add("复核人签名");
                result.Add("产品名称");
                result.Add("产品型号");
                result.Add("ProductModelCode");
                result.Add("ProductModelName");
            }
            if (type == typeof(DataTraceWholePackDetail))
            {
                result.Add("HostCodeStr");
                result.Add("HandleCodeStr");
                result.Add("HandleCodeStrB");
            }
            return result;
        }

        public override string ConverterData(object data)
        {
            // Values must be appended in the same order as the names that GetPropertys adds for
            // the same type.
            StringBuilder sb = new StringBuilder(base.ConverterData(data));

            var dataTraceWholePack = data as DataTraceWholePack;
            if (dataTraceWholePack != null)
            {
                // Null-conditional chains yield null, and null concatenated with Separator is just
                // the separator. A missing employee, work order, product or model therefore leaves
                // an empty field without shifting later ones.
                var photoOfRecord = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetSingPhotoByEmployeeId(dataTraceWholePack.RecordById);
                sb.Append(photoOfRecord + this.Separator);
                var photoOfReview = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetSingPhotoByEmployeeId(dataTraceWholePack.ReviewById);
                sb.Append(photoOfReview + this.Separator);

                sb.Append(dataTraceWholePack.WorkOrder?.Product?.Name + this.Separator);
                sb.Append(dataTraceWholePack.WorkOrder?.Product?.SpecificationModel + this.Separator);
                sb.Append(dataTraceWholePack.WorkOrder?.Product?.Model?.Code + this.Separator);
                sb.Append(dataTraceWholePack.WorkOrder?.Product?.Model?.Name + this.Separator);
            }

            var dataTraceWholePackDetail = data as DataTraceWholePackDetail;
            if (dataTraceWholePackDetail != null)
            {
                // Detail values come from the linked security record. A padding or blank row with
                // no link prints three empty fields.
                sb.Append(dataTraceWholePackDetail.WOSecurity?.HostCodeStr + this.Separator);
                sb.Append(dataTraceWholePackDetail.WOSecurity?.HandleCodeStr + this.Separator);
                sb.Append(dataTraceWholePackDetail.WOSecurity?.HandleCodeStrB + this.Separator);
            }

            return sb.ToString();
        }
    }
}
