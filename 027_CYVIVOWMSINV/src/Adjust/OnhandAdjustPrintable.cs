/*
 * Builds the print data for the OnhandAdjust bill and its detail lines. GetPropertys extends the
 * base field list with extra column names per entity type, and ConverterData appends one value per
 * added name to the base row text, each followed by Separator. The two methods must stay in step:
 * the nth name added for a type labels the nth value appended for that type, so adding, removing
 * or reordering a field means changing both.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Common.Prints;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO;

namespace CYVIVO.WMS.INV.Adjust
{
    /// <summary>
    /// 库存属性变更打印
    /// </summary>
    [Serializable, DisplayName("库存属性变更")]
    public class OnhandAdjustPrintable : BillPrintable<OnhandAdjust>
    {
        /// <summary>
        /// For a null type or any other type only the base names are returned, since neither branch
        /// matches.
        /// </summary>
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            var propertys = base.GetPropertys(type).ToList();
            if (type == typeof(OnhandAdjust))
            {
                // Seven header names; ConverterData appends reason, warehouse code, warehouse
                // name, auditor, table name, CreateBy and UpdateBy in this same order.
                propertys.Add("R_ReasonName");
                propertys.Add("R_WarehouseCode");
                propertys.Add("R_WarehouseName");
                propertys.Add("R_AuditName");
                propertys.Add("R_TableName");
                propertys.Add("R_CreateBy");
                propertys.Add("R_UpdateBy");
            }

            if (type == typeof(OnhandAdjustDetail))
            {
                // Nine detail names, matched in order by the nine values appended for an
                // OnhandAdjustDetail, ending with the new value that depends on the order type.
                propertys.Add("R_ItemCode");
                propertys.Add("R_ItemName");
                propertys.Add("R_ItemDesc");
                propertys.Add("R_ItemUnitName");
                propertys.Add("R_SpecificationModel");
                propertys.Add("R_LotCode");
                propertys.Add("R_LocCode");
                propertys.Add("R_LocName");
                propertys.Add("R_NewChangeValue");
            }

            return propertys;
        }

        public override string ConverterData(object data)
        {
            var converterData = base.ConverterData(data);
            if (data is OnhandAdjust)
            {
                var head = data as OnhandAdjust;
                if (head != null)
                {
                    // A missing Reason, Warehouse or AuditBy gives null, which string
                    // concatenation turns into an empty field, so the column count stays the same.
                    converterData += head.Reason?.Name + this.Separator
                                     + head.Warehouse?.Code + this.Separator
                                     + head.Warehouse?.Name + this.Separator
                                     + head.AuditBy?.Name + this.Separator;
                // The table name comes from the repository's entity metadata for OnhandAdjust and
                // is looked up again on each header conversion.
                var rep = (RepositoryBase)RepositoryFactory.Find<OnhandAdjust>();
                var tableName = rep.EntityMeta.TableMeta.TableName;
                    converterData += tableName + this.Separator + head.CreateBy + this.Separator + head.UpdateBy + this.Separator;
                }
            }

            if (data is OnhandAdjustDetail)
            {
                var detail = data as OnhandAdjustDetail;
                // Stays empty for order types other than the two handled below, so project or task
                // changes print a blank new-value column.
                var newValue = string.Empty;
                // A detail without its parent bill appends nothing, so its row carries only the
                // base fields.
                if (detail != null && detail.OnhandAdjust != null)
                {
                    switch (detail.OnhandAdjust.OrderType)
                    {
                        case OrderType.货主变更:
                            newValue = detail.NewStorerCode;
                            break;
                        case OrderType.库存状态变更:
                            newValue = detail.NewOnhandState?.ToLabel();
                            break;
                    }


                    converterData += detail.Item?.Code + this.Separator
                                         + detail.Item?.Name + this.Separator
                                         + detail.Item?.Description + this.Separator
                                         + detail.Item?.Unit?.Name + this.Separator
                                         + detail.Item?.SpecificationModel + this.Separator
                                         + detail.Lot?.Code + this.Separator
                                         + detail.StorageLocation?.Code + this.Separator
                                         + detail.StorageLocation?.Name + this.Separator
                                         + newValue + this.Separator;
                }
            }

            return converterData;
        }
    }
}
