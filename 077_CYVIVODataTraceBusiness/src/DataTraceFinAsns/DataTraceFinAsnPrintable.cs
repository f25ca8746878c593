/*
 * Extends the bill print template for traced finished-goods receipts with three signature fields.
 * GetPropertys appends the field names for the receipt type. ConverterData appends one signature
 * photo value per name after the base output, each followed by Separator.
 */
using CYVIVO.Common;
using CYVIVO.Common.Catalogs;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.DataTrace.Business.Common;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WorkFlow;
using CYVIVO.MES.WorkOrders;
using CYVIVO.PQC.FinInspBills;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace CYVIVO.DataTrace.Business.DataTraceFinAsns
{
    /// <summary>
    /// 追溯-成品入库单打印
    /// </summary>
    [DisplayName("追溯-成品入库单打印")]
    public class DataTraceFinAsnPrintable : BillPrintable<DataTraceFinAsn>
    {
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            var list = base.GetPropertys(type).ToList();

            // Only the receipt type gets the extra names, and any other type keeps the base list.
            if (type == typeof(DataTraceFinAsn))
            {
                list.Add("交货人签名");
                list.Add("品管签名");
                list.Add("收货人签名");
            }

            return list;
        }

        public override string ConverterData(object data)
        {
            StringBuilder sb = new StringBuilder(base.ConverterData(data));
            DataTraceFinAsn _data = data as DataTraceFinAsn;
            if (_data != null)
            {
                // Values are appended in the same order as the names above: delivery person,
                // inspector, consignee. Changing one order without the other puts each photo under
                // the wrong heading.
                var deliveryPhoto = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetSingPhotoByEmployeeId(_data.DeliveryById);
                sb.Append(deliveryPhoto + Separator);

                var inspectorPhoto = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetSingPhotoByEmployeeId(_data.InspectorId);
                sb.Append(inspectorPhoto + Separator);

                var consigneePhoto = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetSingPhotoByEmployeeId(_data.ConsigneeId);
                sb.Append(consigneePhoto + Separator);
            }
            return sb.ToString();
        }
    }
}
