/*
 * Builds combo-box items from an enum's entries via EnumViewModel.GetByEnumType, using the
 * localized label as Code.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Utils;

namespace CYVIVO.APS.Common.Extend
{
    public class ComboBoxData
    {
        public string Code { get; set; }
        public Object Value { get; set; }
        public static List<ComboBoxData> GetComboBoxData(Type enumType, bool isNull = true,bool isEnumValue=false)
        {
            List<ComboBoxData> dataList = new List<ComboBoxData>();
            // The optional blank first entry carries Value -1.
            if (isNull) dataList.Add(new ComboBoxData { Code = "", Value = -1 });
            var list = EnumViewModel.GetByEnumType(enumType);
            list.ForEach(p => {
                ComboBoxData item = new ComboBoxData();
                item.Code = p.Label.L10N();
                // When isEnumValue is true the enum value itself is stored; otherwise
                // Convert.ToInt32 stores its integer.
                if (isEnumValue)
                    item.Value = p.EnumValue;
                else
                    item.Value = Convert.ToInt32(p.EnumValue);
                dataList.Add(item);
            });
            return dataList;
        }
    }
}
