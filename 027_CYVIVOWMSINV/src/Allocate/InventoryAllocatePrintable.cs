/*
 * Supplies print data for an inventory allocation order, its detail lines and its requirement
 * rows. GetPropertys extends the base field-name list with R_ names for the requested type.
 * ConverterData extends the base value string for an object of that type, appending each value
 * followed by Separator. The two lists are matched by position: the nth name added for a type
 * labels the nth value appended for it, so a field must be added, removed or reordered in both
 * methods together. Header and detail rows also fetch the creating and updating employees to print
 * their codes and names.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using CYVIVO;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Items;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;

using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Common;
using System.ComponentModel;
using CYVIVO.Common.Prints;

namespace CYVIVO.WMS.INV.Allocate
{
    /// <summary>
    /// 打印 [库存调拨]
    /// </summary>
    [Serializable]
    [DisplayName("库存调拨")]
    public class InventoryAllocatePrintable: BillPrintable< InventoryAllocate>
    {
        /// <summary>
        /// 获取打印属性
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<string> GetPropertys(Type type=null)
        {
            // Starts from what the base class returns and appends after it; with type left null,
            // none of the branches below matches and only the base list comes back.
            List<string> propertys = base.GetPropertys(type).ToList();
            if(type== typeof(InventoryAllocate))
            {
                // Fourteen header fields, in the order ConverterData writes them: warehouses,
                // operator, table name, raw creator and updater ids, employee codes and names,
                // then the two timestamps.
                propertys.Add("R_SourceWarehouseCode");
                propertys.Add("R_SourceWarehouseName");
                propertys.Add("R_TargetWarehouseCode");
                propertys.Add("R_TargetWarehouseName");
                propertys.Add("R_OutboundOperator");
                propertys.Add("R_TableName");
                propertys.Add("R_CreateBy");
                propertys.Add("R_UpdateBy");
                propertys.Add("R_CreateByCode");
                propertys.Add("R_CreateByName");                
                propertys.Add("R_UpdateByCode");
                propertys.Add("R_UpdateByName");
                propertys.Add("R_CreateDate");
                propertys.Add("R_UpdateDate");
            }
            if(type== typeof(InventoryAllocateDetail))
            {
                // Twenty-nine detail fields ending with R_LotAtt04; their order mirrors the detail
                // branch of ConverterData value for value.
                propertys.Add("R_LineNo");
                propertys.Add("R_Lpn");
                propertys.Add("R_ItemCode");
                propertys.Add("R_ItemName");
                propertys.Add("R_ItemDesc");
                propertys.Add("R_ItemSpecificationModel");
                propertys.Add("R_ItemUnitName");
                propertys.Add("R_LotCode");
                propertys.Add("R_SourceLocCode");
                propertys.Add("R_SourceLocName");
                propertys.Add("R_TargetLocCode");
                propertys.Add("R_TargetLocName");
                propertys.Add("R_LotLpnOnhandAvailableQty");
                propertys.Add("R_ProjectNo");                
                propertys.Add("R_LotLpnOnhandStorerCode");
                propertys.Add("R_AssignQty");
                propertys.Add("R_FinishDate");
                propertys.Add("R_FinishName");
                propertys.Add("R_SourceErpWhCode");
                propertys.Add("R_SourceErpWhName");
                propertys.Add("R_ToErpWhCode");
                propertys.Add("R_ToErpWhName");
                propertys.Add("R_CreateByCode");
                propertys.Add("R_CreateByName");
                propertys.Add("R_UpdateByCode");
                propertys.Add("R_UpdateByName");
                propertys.Add("R_CreateDate");
                propertys.Add("R_UpdateDate");
                propertys.Add("R_LotAtt04");
            }
            if (type == typeof(Requirement))
            {
                // Eight requirement fields: item code, name, specification and unit, then source
                // and target ERP warehouse code and name.
                propertys.Add("R_ItemCode");
                propertys.Add("R_ItemName");
                propertys.Add("R_ItemSpecificationModel");
                propertys.Add("R_UnitName");
                propertys.Add("R_SourceErpWhCode");
                propertys.Add("R_SourceErpWhName");
                propertys.Add("R_ToErpWhCode");
                propertys.Add("R_ToErpWhName");
            }
            return propertys;
        }

        /// <summary>
        /// 转换数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override string ConverterData(object data)
        {
            // The base string comes first and the type-specific values are concatenated onto it.
            string result = base.ConverterData(data);
            if (data is InventoryAllocate)
            {
                InventoryAllocate entitys = data as InventoryAllocate;
                if (entitys != null)
                {
                    // The creator is always fetched. The updater is fetched only when its id
                    // differs; otherwise the creator object is reused, which saves one lookup when
                    // the same person created and last changed the order. The new Employee()
                    // placeholder is replaced in both branches.
                    var create = RF.GetById<Employee>(entitys.CreateBy);
                    var update =new Employee();
                    if (entitys.CreateBy != entitys.UpdateBy)
                        update = RF.GetById<Employee>(entitys.UpdateBy);
                    else
                        update = create;
                    // Null-conditional access turns a missing warehouse or operator into null,
                    // which concatenation renders as empty, so the slot is kept and later values
                    // don't shift. For example, an order with no target warehouse yields two empty
                    // fields between separators.
                    result += entitys.SourceWH?.Code + Separator + entitys.SourceWH?.Name + Separator + entitys.TargetWH?.Code + Separator + entitys.TargetWH?.Name + Separator + entitys.OutboundOperator?.Name+ Separator;
                    // The table name comes from the repository's entity metadata, so it follows
                    // whatever table InventoryAllocate is mapped to.
                    var entityMeta = entitys.Repository().EntityMeta;
                    var tableName = entityMeta.TableMeta.TableName;
                    // CreateBy and UpdateBy are printed as raw ids ahead of the employee code and
                    // name. Both dates use the fixed pattern yyyy/MM/dd HH:mm:ss, and every value,
                    // including the last, is followed by Separator.
                    result += tableName + Separator + entitys.CreateBy.ToString() + Separator + entitys.UpdateBy.ToString() + Separator + create?.Code + Separator + create?.Name + Separator
                        + update?.Code + Separator + update?.Name + Separator + entitys?.CreateDate.ToString("yyyy/MM/dd HH:mm:ss") + Separator + entitys?.UpdateDate.ToString("yyyy/MM/dd HH:mm:ss") + Separator;
                }
            }
            if (data is InventoryAllocateDetail)
            {
                InventoryAllocateDetail entitys = data as InventoryAllocateDetail;
                if (entitys != null)
                {
                    var create = RF.GetById<Employee>(entitys.CreateBy);
                    var update = new Employee();
                    if (entitys.CreateBy != entitys.UpdateBy)
                        update = RF.GetById<Employee>(entitys.UpdateBy);
                    else
                        update = create;

                    // The unit slot is filled from Item.Unit.Code. Quantities and FinishDate use
                    // their default ToString, which depends on the current culture for numbers and
                    // dates, unlike the two fixed-pattern timestamps.
                    result += entitys.LineNo+ Separator
                        + entitys.Lpn + Separator+entitys.Item?.Code + Separator + entitys.Item?.Name + Separator + entitys.Item?.Description + Separator + entitys.Item?.SpecificationModel + Separator + entitys.Item?.Unit?.Code + Separator + entitys.Lot?.Code + Separator
                        + entitys.SourceStorageLocation?.Code + Separator + entitys.SourceStorageLocation?.Name + Separator + entitys.TargetLocation?.Code + Separator + entitys.TargetLocation?.Name + Separator
                        + entitys.LotLpnOnhandAvailableQty.ToString() + Separator + entitys.ProjectNo + Separator + entitys.StorerCode + Separator 
                        + entitys.AssignQty.ToString() + Separator  +entitys.FinishDate.ToString() + Separator  +
                        entitys.FinishBy?.Name + Separator + entitys.SourceErpWarehouse?.Code + Separator + entitys.SourceErpWarehouse?.Name + Separator + entitys.ToErpWarehouse?.Code + Separator + entitys.ToErpWarehouse?.Name + Separator
                        + create?.Code + Separator + create?.Name + Separator + update?.Code + Separator + update?.Name + Separator + entitys?.CreateDate.ToString("yyyy/MM/dd HH:mm:ss") + Separator + entitys?.UpdateDate.ToString("yyyy/MM/dd HH:mm:ss") + Separator+entitys?.Lot?.LotAtt04 + Separator;
                }
            }
            if (data is Requirement)
            {
                Requirement entitys = data as Requirement;
                if (entitys != null)
                {
                    // Requirement rows use Item.Unit.Name for the unit slot and carry no employee
                    // or date fields.
                    result += entitys.Item?.Code + Separator + entitys.Item?.Name + Separator  + entitys.Item?.SpecificationModel +Separator + entitys.Item?.Unit?.Name + Separator + entitys.SourceErpWarehouse?.Code + Separator + entitys.SourceErpWarehouse?.Name + Separator + entitys.ToErpWarehouse?.Code + Separator + entitys.ToErpWarehouse?.Name + Separator;
                }
            }
            // Objects of any other type get back only the base string.
            return result;
        }


    }
}
