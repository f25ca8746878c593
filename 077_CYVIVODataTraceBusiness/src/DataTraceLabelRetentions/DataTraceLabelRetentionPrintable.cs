/*
 * Extends the label retention bill print with five extra fields: GetPropertys names them and
 * ConverterData appends their values. The two lists must stay in the same order, because each
 * appended value is matched to its name only by position after the base output.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using CYVIVO.Common.Prints;
using CYVIVO.Core.Images;
using CYVIVO.DataTrace.Business.Common;

namespace CYVIVO.DataTrace.Business.DataTraceLabelRetentions
{
    /// <summary>
    /// 标签留样单打印对象
    /// </summary>
    [DisplayName("追溯-标签留样单")]
    class DataTraceLabelRetentionPrintable : BillPrintable<DataTraceLabelRetention>
    {
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            var propertys = base.GetPropertys(type).ToList();
            // The extra names are added only when the requested type is the retention bill itself,
            // so any other type keeps the base list.
            if (type == typeof(DataTraceLabelRetention))
            {
                propertys.Add("留样人签名");
                propertys.Add("底座留样样品");
                propertys.Add("UDI条形码留样样品图");
                propertys.Add("针头隔板留样样品");
                propertys.Add("FailTreatmentLabel");
            }
            return propertys;
        }

        public override string ConverterData(object data)
        {
            StringBuilder stringBuilder = new StringBuilder(base.ConverterData(data));
            if (data is DataTraceLabelRetention dataTraceLabelRetention)
            {
                var businessController = AppRuntime.Service.Resolve<DataTraceBusinessController>();
                // The signature image is looked up by the retention person's employee id and
                // emitted as base64 ahead of the three photo images.
                var base64 = businessController.GetSingPhotoByEmployeeId(dataTraceLabelRetention.RetentionById);
                stringBuilder.Append($"{base64}{Separator}");
                stringBuilder.Append($"{dataTraceLabelRetention.BasePhoto.ImageBase64String()}{Separator}");
                stringBuilder.Append($"{dataTraceLabelRetention.UdiPhoto.ImageBase64String()}{Separator}");
                stringBuilder.Append($"{dataTraceLabelRetention.NeedleTipPhoto.ImageBase64String()}{Separator}");
                // A null FailTreatment still writes its Separator, leaving an empty field so later
                // positions do not shift.
                stringBuilder.Append($"{dataTraceLabelRetention.FailTreatment?.ToLabel()}{Separator}");
            }
            return stringBuilder.ToString();
        }
    }
}
