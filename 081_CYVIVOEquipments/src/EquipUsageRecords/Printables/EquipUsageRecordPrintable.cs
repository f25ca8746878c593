/*
 * Print entity for EquipUsageRecord bills that adds extra columns for account lines and usage
 * lines. GetPropertys appends column names for those line types, and ConverterData appends
 * matching values, each followed by Separator, to the base output, so both methods must keep names
 * and values in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.Common.Prints;
using CYVIVO.Core.Equipments;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.ObjectModel;
using System.ComponentModel;

namespace CYVIVO.Equipments.EquipUsageRecords.Printables
{
    /// <summary>
    /// 设备使用记录打印实体
    /// </summary>
    [Serializable]
    [DisplayName("设备使用记录打印实体")]
    public class EquipUsageRecordPrintable : BillPrintable<EquipUsageRecord>
    {
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            // Base names come first; account lines get three R_ columns, usage lines only
            // R_UserName, and any other type keeps the base list.
            var result = base.GetPropertys(type).ToList();
            if (type == typeof(EquipUsageRecordAccount))
            {
                result.Add("R_EquipAccountCode");
                result.Add("R_EquipAccountName");
                result.Add("R_UserName");
            }
            else if (type == typeof(EquipUsageRecordUse))
            {
                result.Add("R_UserName");
            }
            return result;
        }

        public override string ConverterData(object data)
        {
            using(DataAuths.LoadAll())
            {
                var result = base.ConverterData(data);

                var account = data as EquipUsageRecordAccount;
                if (account != null)
                {
                    var item = RF.GetById<EquipAccount>(account.EquipAccountId);
                    // Appends code, name and user name in the order their column names were added;
                    // a missing user gives an empty segment, since concatenating null yields an
                    // empty string.
                    result += item.Code + Separator + item.Name + Separator + item.User?.Name + Separator;
                }
                else
                {
                    var record = data as EquipUsageRecordUse;
                    if (record != null)
                    {
                        result += record.User?.Name + Separator;
                    }
                }

                return result;
            }
        }
    }
}
