/*
 * Builds the print data for an inventory freeze bill by extending BillPrintable in two matched
 * steps. GetPropertys appends extra column names for the bill header or for a detail line, chosen
 * by the type asked for, and ConverterData appends the matching values, each followed by
 * Separator, to the base output string. Names and values are added in the same order and number,
 * five for the header and six for a detail line; changing one list without the other shifts the
 * printed columns.
 */
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace CYVIVO.WMS.INV.Frozen
{
    /// <summary>
    ///   库存冻结
    /// </summary>
    [Serializable]
    [DisplayName("库存冻结")]
    public class InventoryFrozenPrintable : BillPrintable<InventoryFrozen>
    {
        /// <summary>
        ///   子类重载可设置要打印的属性
        /// </summary>
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            List<string> list = new List<string>(base.GetPropertys(type));
            // A null type, the parameter's default, or any other type matches neither branch, so
            // only the base names are returned.
            if (type == typeof(InventoryFrozen))
            {
                list.Add("WarehouseCode");
                list.Add("WarehouseName");
                list.Add("R_TableName");
                list.Add("R_CreateBy");
                list.Add("R_UpdateBy");
            }
            if (type == typeof(InventoryFrozenDetail))
            {
                list.Add("ItemCode");
                list.Add("ItemName");
                list.Add("ItemSpecificationModel");
                list.Add("UnitCode");
                list.Add("StorageLocationCode");
                list.Add("StorageLocationName");
            }
            return list;
        }

        public override string ConverterData(object data)
        {
            var str = base.ConverterData(data);
            // Values are appended in the order the names were added in GetPropertys: warehouse
            // code, warehouse name, table name, creator, updater.
            if (data is InventoryFrozen)
            {
                InventoryFrozen model = data as InventoryFrozen;
                if (model != null)
                {
                    // The null-conditional operators turn a missing Warehouse into empty text, so
                    // a bill with no warehouse still adds two separators and keeps later columns
                    // aligned.
                    str += model.Warehouse?.Code + Separator + model.Warehouse?.Name + Separator;
                    // The table name is read from the repository's entity metadata at print time,
                    // not from the bill itself.
                    EntityMeta meta = ((RepositoryBase)RepositoryFactory.Find<InventoryFrozen>()).EntityMeta;
                    var r_TableName = meta.TableMeta.TableName;
                    str += r_TableName + Separator
                        + model.CreateBy + Separator
                        + model.UpdateBy + Separator;
                }
            }
            if (data is InventoryFrozenDetail)
            {
                InventoryFrozenDetail model = data as InventoryFrozenDetail;
                if (model != null)
                {
                    // Six values matching the six detail names; a null Item, Unit or
                    // StorageLocation gives empty text for that field but still adds its
                    // separator.
                    str += model.Item?.Code + Separator
                        + model.Item?.Name + Separator
                        + model.Item?.SpecificationModel + Separator
                        + model.Item?.Unit?.Code + Separator
                        + model.StorageLocation?.Code + Separator
                        + model.StorageLocation?.Name + Separator;
                }
            }
            return str;
        }
    }
}
