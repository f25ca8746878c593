/*
 * Print template for trace work orders that adds a signature image field. For the
 * DataTraceWorkOrder type, GetPropertys appends SignImg1 to the base property list. For such
 * records, ConverterData appends the signature data looked up by PostUserId to the base output;
 * other objects get the base output unchanged.
 */
using CYVIVO.Common.Prints;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using CYVIVO.DataTrace.Business.Common;
using CYVIVO.Services;
namespace CYVIVO.DataTrace.Business.DataTraceWorkOrders
{
    [DisplayName("追溯-生产订单打印")]
    public class DataTraceWorkOrderPrintable : BillPrintable<DataTraceWorkOrder>
    {
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            var propertys = base.GetPropertys(type).ToList();
            if (type == typeof(DataTraceWorkOrder))
            {
                propertys.Add("SignImg1");
            }

            return propertys;
        }

        public override string ConverterData(object data)
        {
            var s = new StringBuilder(base.ConverterData(data));
            if (data is DataTraceWorkOrder doc)
            {
                // PostUserId holds the work order's ReleaseId, as copied in
                // CreateDataTraceWorkOrder, so the signature is that of the releasing user.
                var imgStream = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetSingPhotoByEmployeeId(doc.PostUserId);
                s.Append(imgStream);
            }

            return s.ToString();
        }
    }
}
