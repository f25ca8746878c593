/*
 * Adds inventory-process fields to the generic bill print output. GetPropertys extends the base
 * field-name list with four names only when asked about InventoryProcess, and ConverterData
 * appends four matching values to the base row string when given an InventoryProcess, with
 * Separator after each value.
 */
using CYVIVO.Common.Prints;
using CYVIVO.CSM;
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace CYVIVO.WMS.INV.Process
{
    /// <summary>
    /// 库内加工打印
    /// </summary>
    [Serializable]
    [DisplayName("库内加工打印")]
    public class InvProcessPrintable : BillPrintable<InventoryProcess>
    {
        /// <summary>
        /// GetPropertys
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            List<string> propertys = base.GetPropertys(type).ToList();
            // Names are added in the same order that ConverterData appends values: item code, item
            // name, creator, updater.
            if (type == typeof(InventoryProcess))
            {
                propertys.Add("R_ItemCode");
                propertys.Add("R_ItemName");
                propertys.Add("R_CreateBy");
                propertys.Add("R_UpdateBy");
            }
            return propertys;
        }
        /// <summary>
        /// 转换
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override string ConverterData(object data)
        {
            string str = base.ConverterData(data);
            if (data is InventoryProcess)
            {
                var inventoryProcess = data as InventoryProcess;
                if (inventoryProcess != null)
                {
                    // When Item is null, ?. yields null and string concatenation treats null as
                    // empty, so the row still gets both separators and keeps its field count.
                    str = str + inventoryProcess.Item?.Code + Separator + inventoryProcess.Item?.Name + Separator;

                    str = str + inventoryProcess.CreateBy + Separator + inventoryProcess.UpdateBy + Separator;

                }

            }
            return str;
        }
    }
}
