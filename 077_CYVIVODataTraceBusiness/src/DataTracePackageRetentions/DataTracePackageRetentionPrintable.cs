/*
 * Print data source for the package retention bill. GetPropertys extends the base field names with
 * eight extra labels, and ConverterData appends one value plus a separator per label in that same
 * order. This keeps each printed value lined up with its name, so the two lists must change
 * together.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using CYVIVO.Common.Employees;
using CYVIVO.Common.Prints;
using CYVIVO.Core.Images;
using CYVIVO.DataTrace.Business.Common;
using CYVIVO.Services;
using CYVIVO.Resources;

namespace CYVIVO.DataTrace.Business.DataTracePackageRetentions
{

  [DisplayName("追溯-包装留样单")]
  class DataTracePackageRetentionPrintable : BillPrintable<DataTracePackageRetention>
  {
    public override IEnumerable<string> GetPropertys(Type type = null)
    {
      var retList = base.GetPropertys(type).ToList();

      // Extra names are added only when the requested type is the bill itself; any other type gets
      // just the base list.
      if (type == typeof(DataTracePackageRetention))
      {
        retList.Add("产品名称");
        retList.Add("产品型号");
        retList.Add("生产订单号");
        retList.Add("生产订单行号");
        retList.Add("包装留样单");
        retList.Add("留样人签名");
        retList.Add("规格型号");
        retList.Add("产品机型");
      }
      return retList;
    }

    public override string ConverterData(object data)
    {
      var str = new StringBuilder(base.ConverterData(data));
      if (data is DataTracePackageRetention dataTracedataTraceRetention)
      {
        // Null-conditional reads still append an empty value and its separator when the item or
        // work order is missing, which keeps the columns aligned.
        str.Append(dataTracedataTraceRetention.Item?.Name + this.Separator);
        str.Append(dataTracedataTraceRetention.Item?.ItemModel + this.Separator);
        str.Append(dataTracedataTraceRetention.WorkOrder?.ErpWorkOrderNo + this.Separator);
        str.Append(dataTracedataTraceRetention.WorkOrder?.ErpWorkOrderLineNo + this.Separator);
        // The package photo is written out as a Base64 string, and the signature comes from the
        // retaining employee's photo, looked up through the business controller.
        str.Append(dataTracedataTraceRetention.PackagePhoto.ImageBase64String() + this.Separator);


        var DataTraceBusinessController = AppRuntime.Service.Resolve<DataTraceBusinessController>();
        var singPhoto = DataTraceBusinessController.GetSingPhotoByEmployeeId(dataTracedataTraceRetention.RetentionById);
        str.Append(singPhoto + this.Separator);
        str.Append(dataTracedataTraceRetention.Item?.SpecificationModel + this.Separator);
        str.Append(dataTracedataTraceRetention.Item?.Model?.Name + this.Separator);
      }

      return str.ToString();
    }
  }

}
