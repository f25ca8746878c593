/*
 * Extends the standard bill print of return records with signature and date columns. GetPropertys
 * appends the extra column names, four for the header type and one for the detail type.
 * ConverterData appends the matching values to the base output, each followed by Separator, so
 * values line up with names by position and both must keep the same order and count.
 */
using System;
using CYVIVO.Common.Prints;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Services;
using CYVIVO.DataTrace.DataTraceAudits;
using CYVIVO.DataTrace.Business.Common;
using System.Text;

namespace CYVIVO.DataTrace.Business.DataTraceRetAsns
{
    [DisplayName("追溯-退料单打印")]
    internal class DataTraceRetAsnBillPrintable : BillPrintable<DataTraceRetAsn>
    {
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            // Starts from the base columns; names are added only when type is exactly one of the
            // two entity types, so a null or other type returns the base list unchanged.
            var rs = base.GetPropertys(type).ToList();
            if (type == typeof(DataTraceRetAsn))
            {
                rs.Add("品管签名");
                rs.Add("退料员签名");
                rs.Add("收料员签名");
                rs.Add("检验日期");
            }
            if (type == typeof(DataTraceRetAsnDetail))
            {
                rs.Add("物料负责人签名");
            }
            return rs;
        }

        public override string ConverterData(object data)
        {
            var sb = new StringBuilder(base.ConverterData(data));

            if (data is DataTraceRetAsn asn)
            {
                // Values follow the order of the names added above: audit person, returner,
                // receiver, then the date; each id may be null and is passed as is.
                var employeeName2 = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetSingPhotoByEmployeeId(asn.AuditById);
                sb.Append($"{employeeName2}{Separator}");

                var employeeName3 = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetSingPhotoByEmployeeId(asn.ReturnById);
                sb.Append($"{employeeName3}{Separator}");

                var employeeName4 = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetSingPhotoByEmployeeId(asn.CollectById);
                sb.Append($"{employeeName4}{Separator}");

                // The audit sign time for DataTraceRetAsn on this trace is formatted as
                // yyyy/MM/dd; when there is none, an empty string is still appended with its
                // separator so any later column keeps its position.
                var datetime = AppRuntime.Service.Resolve<DataTraceAuditController>().GetDataTraceAuditSignTime<DataTraceRetAsn>(asn.TraceMainDataId);
                var strDate = "";
                if (datetime.HasValue)
                    strDate = datetime.Value.ToString("yyyy/MM/dd");
                sb.Append($"{strDate}{Separator}");
            }

            if (data is DataTraceRetAsnDetail asnDetail)
            {
                // A detail row adds one value, for ItemManagerId, matching the single name added
                // for DataTraceRetAsnDetail.
                var employeeName5 = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetSingPhotoByEmployeeId(asnDetail.ItemManagerId);
                sb.Append($"{employeeName5}{Separator}");
            }

            return sb.ToString();
        }
    }
}
