/*
 * Extends the base bill printer for CheckRecord with twelve extra printable columns covering the
 * equipment account, model, type, workshop, department and execution state. GetPropertys supplies
 * the column names and ConverterData the matching values, each appended after the base ones, so
 * the two lists must keep the same order and length.
 */
using CYVIVO.Common.Prints;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Tech;

namespace CYVIVO.EMS.Checks.Records
{
    /// <summary>
    /// 设备点检记录打印Printer
    /// </summary>
    [Serializable]
    [DisplayName("设备点检记录打印")]
    public class CheckRecordPrintable : BillPrintable<CheckRecord>
    {
        #region 屬性

        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            var list = base.GetPropertys(type).ToList();
            // The extra names are added only when the caller asks for exactly CheckRecord; a null
            // or any other type gets only the base list.
            if (type == typeof(CheckRecord))
            {
                // Each name here matches, position by position, a value in ConverterData, so
                // adding or moving one here needs the same change there.
                list.Add("R_ResourceName");                
                list.Add("R_EquipAccountCode");
                list.Add("R_EquipAccountName");
                list.Add("R_EquipModelCode");
                list.Add("R_EquipModelName");
                list.Add("R_EquipTypeCode");
                list.Add("R_EquipTypeName");
                list.Add("R_WorkShopCode");
                list.Add("R_WorkShopName");
                list.Add("R_DepartmentCode");
                list.Add("R_DepartmentName");
                list.Add("R_ExeStateName");               
            }
            return list;
        }

        public override string ConverterData(object data)
        {
            var str = base.ConverterData(data);
            // Any other kind of data gets only the base string.
            if (data is CheckRecord checkRecord)
            {
                // A null link anywhere in a ?. chain gives null, which concatenation turns into an
                // empty field, so the separator count stays the same; every value, the last one
                // included, is followed by Separator.
                str += checkRecord.EquipAccount?.Resource?.Name + Separator
                        + checkRecord.EquipAccount?.Code + Separator
                         + checkRecord.EquipAccount?.Name + Separator
                        + checkRecord.EquipAccount?.EquipModel?.Code + Separator
                         + checkRecord.EquipAccount?.EquipModel?.Name + Separator
                        + checkRecord.EquipAccount?.EquipModel?.EquipType?.TypeCode + Separator
                         + checkRecord.EquipAccount?.EquipModel?.EquipType?.TypeName + Separator
                        + checkRecord.EquipAccount?.WorkShop?.Code + Separator
                        + checkRecord.EquipAccount?.WorkShop?.Name + Separator                        
                        + checkRecord.Department?.Code + Separator
                         + checkRecord.Department?.Name + Separator
                         + checkRecord.ExeState.ToLabel() + Separator
                        ;               
            }
            return str;
        }
        #endregion
    }
}
