/*
 * Supplies print columns for inventory initialization bills on top of the BillPrintable base.
 * GetPropertys appends column names for InventoryInit. ConverterData appends the matching values
 * after the base row text, each followed by Separator, so both methods must keep the same order:
 * item code and name, warehouse code and name, location code and name, table name, creator,
 * updater.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Common.Prints;
using System.Linq;
using CYVIVO.Core.Items;
using CYVIVO.Warehouses.Warehouses;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Receipt.InvOnhandInit
{
    /// <summary>
    /// 库存数据初始化界面打印。
    /// </summary>
    [Serializable]
    [System.ComponentModel.DisplayName("库存初始化打印")]
    public class InventoryInitPrintable: BillPrintable<InventoryInit>
    {
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            List<string> ps = base.GetPropertys(type).ToList();


            // Extra columns are added only when the requested type is InventoryInit; any other
            // type, including the default null, gets just the base list.
            if (type == typeof(InventoryInit))
            {
                ps.Add("ItemCode");
                ps.Add("ItemName");

                ps.Add("WarehouseCode");
                ps.Add("WarehouseName");
                ps.Add("LocationCode");
                ps.Add("LocationName");

                ps.Add("R_TableName");
                ps.Add("R_CreateBy");
                ps.Add("R_UpdateBy");
            }

            return ps;
        }

        public override string ConverterData(object data)
        {
            string result = base.ConverterData(data);

            if (data is InventoryInit)
            {

                InventoryInit inv = (InventoryInit)data;

                if (inv != null)
                {

                    //Item Code,Item Name,
                    result += $"{inv.Item?.Code}{Separator}{inv.Item?.Name}{Separator}";

                    // Null-conditional access turns a missing warehouse or location into empty
                    // text, which keeps the value count in line with the column names.
                    result += $"{inv.Warehouse?.Code}{Separator}{inv.Warehouse?.Name}{Separator}{inv.StorageLocation?.Code}{Separator}{inv.StorageLocation?.Name}{Separator}";

                    //system info
                    var meta = Domain.RepositoryFactory.Find<InventoryInit>().EntityMeta;
                    // The R_TableName column takes the mapped table name from the repository
                    // metadata, not a value stored on the entity.
                    string value = meta.TableMeta.TableName;

                    result += $"{value}{Separator}{inv.CreateBy}{Separator}{inv.UpdateBy}{Separator}";
                }
            }

            return result;
        }
    }
}
