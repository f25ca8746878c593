/*
 * Prints inspection records by adding a photo column to the base bill printout: ReCheckerImg for
 * the header and TestByImg for each detail. GetPropertys appends the column name and ConverterData
 * appends the matching photo value, both at the end, so names and values stay aligned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.DataTrace.Business.Common;
using CYVIVO.Services;

namespace CYVIVO.DataTrace.Business.DataTraceInspections
{
    //检测记录表
    [DisplayName("追溯-检测记录表打印")]
    public class DataTraceInspectionPrintable : BillPrintable<DataTraceInspection>
    {
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            // The base list comes first, so the image column is last, matching the value
            // ConverterData appends last.
            List<string> propertys = base.GetPropertys(type).ToList();

            if (type == typeof(DataTraceInspection))
            {
                propertys.Add("ReCheckerImg");
            }
            else if (type == typeof(DataTraceInspectionDetail))
            {
                propertys.Add("TestByImg");
            }

            return propertys;
        }

        public override string ConverterData(object data)
        {
            StringBuilder builder = new StringBuilder(base.ConverterData(data));

            var dataTraceInspection = data as DataTraceInspection;

            if (dataTraceInspection != null)
            {
                // The photo is looked up by the rechecker's employee id and closed with Separator.
                var singPhoto = Resolver.Resolve<DataTraceBusinessController>().GetSingPhotoByEmployeeId(dataTraceInspection.ReCheckerId);
                builder.Append(singPhoto + Separator);
            }
            else
            {
                // Detail rows use the tester's id instead, and any other data type gets only the
                // base output.
                var InspectionQualityDtl = data as DataTraceInspectionDetail;
                if (InspectionQualityDtl != null)
                {
                    var singPhoto = Resolver.Resolve<DataTraceBusinessController>().GetSingPhotoByEmployeeId(InspectionQualityDtl.TestById);
                    builder.Append(singPhoto + Separator);
                }
            }

            return builder.ToString();
        }
    }
}
