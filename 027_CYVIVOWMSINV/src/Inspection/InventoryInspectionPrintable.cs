/*
 * Supplies the print columns for inventory inspection bills. GetPropertys lists extra column names
 * for either the bill header type or the detail line type, and ConverterData appends the matching
 * values to the base row text, joined by Separator. The two methods must stay in step, because
 * each name lines up by position with the value appended for the same type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;

namespace CYVIVO.WMS.INV.Inspection
{
    /// <summary>
    /// 库存报检打印表数据
    /// </summary>
    [Serializable]
    [DisplayName("库存报检打印表数据")]
    public class InventoryInspectionPrintable : BillPrintable<InventoryInspection>
    {
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            var result = base.GetPropertys(type).ToList();
            // A null type, or any other type, adds no names here, so only the base columns remain.
            if (type == typeof(InventoryInspection))
            {
                result.Add("WarehouseName");
                result.Add("R_TableName");
                result.Add("R_CreateBy");
                result.Add("R_UpdateBy");
            }
            if (type == typeof(InventoryInspectionDetail))
            {
                result.Add("ItemCode");
                result.Add("ItemName");
                result.Add("ItemSpec");
                result.Add("ItemExtPropNameDisplay");
                result.Add("UnitName");
                result.Add("LotCode");
                result.Add("LotAtt02");
                result.Add("LotAtt05");
                result.Add("LotLpnOnhandState");
                result.Add("AvailableQty");
                result.Add("StorageLocationCode");
                result.Add("StorageLocationLPN");
                result.Add("StorerCode");
                result.Add("ProjectNo");
                result.Add("TaskNo");
            }
            return result;
        }

        public override string ConverterData(object data)
        {
            var dt = base.ConverterData(data);
            if (data is InventoryInspection master)
            {
                // The warehouse name is followed by the table name, creator and updater, which is
                // the same order as the four header names above.
                dt += string.Concat(master.Warehouse?.Name, Separator);
                // R_TableName is the mapped database table name of InventoryInspection, taken from
                // repository metadata, so every header row gets the same value.
                var ie = RepositoryFactory.Find<InventoryInspection>().EntityMeta;
                string rTables = ie.TableMeta.TableName;
                dt += string.Concat(rTables, Separator, master.CreateBy, Separator, master.UpdateBy, Separator);
            }
            if (data is InventoryInspectionDetail detail)
            {
                // Fifteen values in the same order as the detail names. Through ?. a missing item,
                // onhand record or lot turns even the ToString calls into null, and Concat writes
                // null as empty text, so the later positions stay aligned.
                dt += string.Concat(detail.Item?.Code, Separator, detail.Item?.Name, Separator, detail.Item?.SpecificationModel, Separator, detail.ItemExtPropName, Separator,
                    detail.Item?.Unit?.Name, Separator, detail.LotLpnOnhand?.Lot?.Code, Separator, detail.LotLpnOnhand?.Lot?.LotAtt02.ToString(), Separator,
                    detail.LotLpnOnhand?.Lot?.LotAtt05.ToString(), Separator, detail.LotLpnOnhand?.State.ToString(), Separator, detail.LotLpnOnhand?.AvailableQty.ToString(), Separator,
                    detail.LotLpnOnhand?.StorageLocation?.Code, Separator, detail.LotLpnOnhand?.Lpn, Separator, detail.LotLpnOnhand?.StorerCode, Separator,
                    detail.LotLpnOnhand?.ProjectNo, Separator, detail.LotLpnOnhand?.TaskNo);
            }
            return dt;
        }
    }
}
