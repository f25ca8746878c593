/*
 * Extends the generic bill printing for trace supply bills with two signature image fields.
 * GetPropertys adds SignImg1 and SignImg2 to the bill's field names. ConverterData appends the
 * receiver's and then the shipper's signature photo values, each followed by the separator, so the
 * values line up with those names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Common.Prints;
using CYVIVO.DataTrace.Business.Common;
using CYVIVO.Services;
using CYVIVO.WMS.Shipment;
using CYVIVO.Domain;
using System.Text;

namespace CYVIVO.DataTrace.Business.DataTraceSupplyBills
{
    /// <summary>
    /// 补料单打印
    /// </summary>
    [DisplayName("追溯-补料单打印")]
    public class DataTraceSupplyBillPrintable : BillPrintable<DataTraceSupplyBill>
    {
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            var list = base.GetPropertys(type).ToList();
            // Only the bill type gets the extra names; any other type gets the base list
            // unchanged.
            if (type == typeof(DataTraceSupplyBill))
            {
                list.Add("SignImg1");
                list.Add("SignImg2");
            }
            return list;
        }

        public override string ConverterData(object data)
        {
            StringBuilder sb = new StringBuilder(base.ConverterData(data));
            DataTraceSupplyBill bill = data as DataTraceSupplyBill;
            // Non-bill data gets nothing appended, which keeps the values aligned with
            // GetPropertys. SignImg1 takes the receiver's photo and SignImg2 the shipper's.
            if (bill != null)
            {
                string url1 = AppRuntime.Service
                    .Resolve<DataTraceBusinessController>()
                    .GetSingPhotoByEmployeeId(bill.ReceiveSignById);
                sb.Append(url1 + Separator.ToString());
                string url2 = AppRuntime.Service
                    .Resolve<DataTraceBusinessController>()
                    .GetSingPhotoByEmployeeId(bill.ShipSignById);
                sb.Append(url2 + Separator.ToString());
            }
            return sb.ToString();
        }
    }
}
