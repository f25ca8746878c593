/*
 * Prints equipment maintenance records by extending the base bill printable with twelve extra
 * fields. GetPropertys appends twelve column names for MaintainRecord, and ConverterData appends
 * twelve values in the same order, each followed by Separator. Both lists are built from one fixed
 * order, so a field added or moved in one method must be matched in the other, or values shift
 * under the wrong names.
 */
using CYVIVO.Common.Prints;
using CYVIVO.Core;
using CYVIVO.Core.Equipments;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace CYVIVO.EMS.Maintains.Records
{
    [Serializable]
    [DisplayName("设备保养记录打印")]
    public class MaintainRecordPrintable : BillPrintable<MaintainRecord>
    {
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            List<string> propertys = base.GetPropertys(type).ToList();
            // Only an exact MaintainRecord type gets the extra names; the default null type
            // returns the base list unchanged.
            if (type == typeof(MaintainRecord))
            {
                propertys.Add("R_ResourceName");
                propertys.Add("R_EquipAccountCode");
                propertys.Add("R_EquipAccountName");
                propertys.Add("R_EquipModelCode");
                propertys.Add("R_EquipModelName");
                propertys.Add("R_EquipTypeCode");
                propertys.Add("R_EquipTypeName");
                propertys.Add("R_WorkShopCode");
                propertys.Add("R_WorkShopName");
                propertys.Add("R_DepartmentCode");
                propertys.Add("R_DepartmentName");
                propertys.Add("R_ExeStateName");
            }
            return propertys;
        }
        public override string ConverterData(object data)
        {
            string converterStr = base.ConverterData(data);
            if (data is MaintainRecord)
            {
                var info = data as MaintainRecord;
                if (info != null)
                {
                    // Each null-conditional link yields null, and null joined with a string gives
                    // empty text, so a missing account, model, type, workshop or department still
                    // emits its separator and keeps all twelve columns aligned. ExeState is read
                    // without a null check.
                    converterStr += info.EquipAccount?.Resource?.Name + this.Separator +
                          info.EquipAccount?.Code + this.Separator +
                          info.EquipAccount?.Name + this.Separator +
                          info.EquipAccount?.EquipModel?.Code + this.Separator +
                          info.EquipAccount?.EquipModel?.Name + this.Separator +
                          info.EquipAccount?.EquipModel?.EquipType?.TypeCode + this.Separator +
                          info.EquipAccount?.EquipModel?.EquipType?.TypeName + this.Separator +
                          info.EquipAccount?.WorkShop?.Code + this.Separator +
                          info.EquipAccount?.WorkShop?.Name + this.Separator +
                          info.Department?.Code + this.Separator +
                          info.Department?.Name + this.Separator +
                          info.ExeState.ToLabel() + this.Separator;
                }
            }
            return converterStr;
        }
    }
}
