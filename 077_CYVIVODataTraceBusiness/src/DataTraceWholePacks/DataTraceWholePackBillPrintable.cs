/*
 * Print adapter that adds extra columns to the base bill print output for product-numbering
 * headers and their detail rows. GetPropertys appends the extra column names for the matching
 * type, and ConverterData appends one value per added column, each followed by Separator. Names
 * and values are added in the same order, so the two methods must change together or printed
 * columns shift.
 */
using CYVIVO.Common.Prints;
using CYVIVO.DataTrace.Business.Common;
using CYVIVO.Domain;
using CYVIVO.Services;
using System.ComponentModel;
using System.Text;

namespace CYVIVO.DataTrace.Business.DataTraceWholePacks
{
    [DisplayName("追溯-产品编号表打印")]
    class DataTraceWholePackBillPrintable : BillPrintable<DataTraceWholePack>
    {
        /// <inheritdoc />
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            // Copied into a List so extra names can be appended after the base columns.
            var list = base.GetPropertys(type).ToList();
            // An exact type match: a null type, or any other type, gets only the base columns.
            if (type == typeof(DataTraceWholePack))
            {
                list.Add("记录人签名");
                list.Add("复核人签名");
                list.Add("产品名称");
                list.Add("产品型号");
                list.Add("ProductModelCode");
                list.Add("ProductModelName");
            }
            // Three detail columns whose values come from the detail's WOSecurity reference in
            // ConverterData.
            if (type == typeof(DataTraceWholePackDetail))
            {
                list.Add("HostCodeStr");
                list.Add("HandleCodeStr");
                list.Add("HandleCodeStrB");
            }

            return list;
        }

        /// <inheritdoc />
        public override string ConverterData(object data)
        {
            // Starts from the base row text, so the extra values land after the base columns,
            // matching the names' order.
            StringBuilder builder = new StringBuilder(base.ConverterData(data));
            if (data is DataTraceWholePack traceWholePack)
            {
                // The recorder id may be null; whatever string the controller returns is printed
                // as the signature column.
                string recordByPhoto = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetSingPhotoByEmployeeId(traceWholePack.RecordById);
                builder.Append(recordByPhoto + this.Separator);
                var reviewByPhoto = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetSingPhotoByEmployeeId(traceWholePack.ReviewById);
                builder.Append(reviewByPhoto + this.Separator);
                // With a null work order, product or model, the null-conditional chain gives null,
                // and null + Separator is just Separator, so the column stays empty but in place.
                builder.Append(traceWholePack.WorkOrder?.Product?.Name + this.Separator);
                builder.Append(traceWholePack.WorkOrder?.Product?.SpecificationModel + this.Separator);
                builder.Append(traceWholePack.WorkOrder?.Product?.Model?.Code + this.Separator);
                builder.Append(traceWholePack.WorkOrder?.Product?.Model?.Name + this.Separator);
            }
            if (data is DataTraceWholePackDetail detail)
            {
                // A missing WOSecurity leaves all three detail columns empty while keeping their
                // separators.
                builder.Append(detail.WOSecurity?.HostCodeStr + this.Separator);
                builder.Append(detail.WOSecurity?.HandleCodeStr + this.Separator);
                builder.Append(detail.WOSecurity?.HandleCodeStrB + this.Separator);
            }

            return builder.ToString();
        }
    }
}
