/*
 * Extends the generic bill print export for replenishment plans so that readable names appear next
 * to the raw fields. GetPropertys appends extra column names for the plan header, its detail lines
 * and its assignment lines. ConverterData appends the matching values for one object to the base
 * row string, each value followed by the separator. The two methods must stay in step: the nth
 * name added for a type labels the nth value appended for that type. Adding, removing or
 * reordering a column in one method needs the same change in the other.
 */
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Prints;
using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.WMS.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace CYVIVO.WMS.Shipment.Printables
{
    /// <summary>
    /// 补货计划打印类
    /// </summary>
    [Serializable]
    [DisplayName("补货计划打印表数据")]
    public class ReplenishPlansBillPrintable : BillPrintable<ReplenishPlan>
    {
        /// <summary>
        /// 获取属性，进行属性补填
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            // Extra names go after the base columns, so the base order is kept and these become
            // the trailing columns. The checks compare exact types, so a derived type gets only
            // the base names. With the default null, or any other type, no branch matches and the
            // base list comes back unchanged.
            List<string> res = base.GetPropertys(type).ToList();
            if (type == typeof(ReplenishPlan))
            {
                // Five header columns: the two warehouse names, the table name, then the creator
                // and updater ids, in the order ConverterData writes them.
                res.Add(nameof(ReplenishPlan.SourceWarehouseName));
                res.Add(nameof(ReplenishPlan.StayWarehouseName));
                res.Add(nameof(ReplenishPlan.R_TableName));
                res.Add(nameof(ReplenishPlan.R_CreateBy));
                res.Add(nameof(ReplenishPlan.R_UpdateBy));
            }
            if (type == typeof(ReplenishPlanDetail))
            {
                // Eleven detail columns, matched one for one with the values appended for
                // ReplenishPlanDetail.
                res.Add(nameof(ReplenishPlanDetail.ItemCode));
                res.Add(nameof(ReplenishPlanDetail.ItemName));
                res.Add(nameof(ReplenishPlanDetail.ItemSpec));
                res.Add(nameof(ReplenishPlanDetail.UnitName));
                res.Add(nameof(ReplenishPlanDetail.LocationName));
                res.Add(nameof(ReplenishPlanDetail.ItemPackageRuleName));
                res.Add(nameof(ReplenishPlanDetail.AssignRuleName));
                res.Add(nameof(ReplenishPlanDetail.TurnOverRuleName));
                res.Add(nameof(ReplenishPlanDetail.AppointAreaName));
                res.Add(nameof(ReplenishPlanDetail.AppointLocationName));
                res.Add(nameof(ReplenishPlanDetail.AppointLotCode));
            }
            if (type == typeof(ReplenishPlanAssign))
            {
                // Seventeen assignment columns. Source and actual location, lot and onhand state
                // come as parallel triples, followed by the pick-to and target locations, the
                // container and the three person codes.
                res.Add(nameof(ReplenishPlanAssign.ItemCode));
                res.Add(nameof(ReplenishPlanAssign.ItemName));
                res.Add(nameof(ReplenishPlanAssign.ItemSpec));
                res.Add(nameof(ReplenishPlanAssign.UnitName));
                res.Add(nameof(ReplenishPlanAssign.ItemPackageRuleName));
                res.Add(nameof(ReplenishPlanAssign.SourceLocationName));
                res.Add(nameof(ReplenishPlanAssign.SourceLotCode));
                res.Add(nameof(ReplenishPlanAssign.SourceOnhandState));
                res.Add(nameof(ReplenishPlanAssign.ActualLocationName));
                res.Add(nameof(ReplenishPlanAssign.ActualLotCode));
                res.Add(nameof(ReplenishPlanAssign.ActualOnhandState));
                res.Add(nameof(ReplenishPlanAssign.PickToLocationName));
                res.Add(nameof(ReplenishPlanAssign.TargetToLocationName));
                res.Add(nameof(ReplenishPlanAssign.TargetContainerCode));
                res.Add(nameof(ReplenishPlanAssign.RunerCode));
                res.Add(nameof(ReplenishPlanAssign.ExecutorCode));
                res.Add(nameof(ReplenishPlanAssign.CloseorCode));
            }
            return res;
        }

        /// <summary>
        /// 转换数据成打印类
        /// </summary>
        /// <param name="data">数据</param>
        /// <returns>打印数据</returns>
        public override string ConverterData(object data)
        {
            // The base string already holds the base columns; this method only appends to it. Each
            // value is written even when its reference is null, so a missing warehouse gives an
            // empty field that still carries its separator, and every later column stays in place.
            // For example, a plan with no stay warehouse gives the source warehouse name, a
            // separator, an empty field and a separator, and the table name still lands in the
            // third extra field. An object of none of the three types returns the base string
            // untouched.
            var res = base.ConverterData(data);
            ReplenishPlan replenishPlan = data as ReplenishPlan;
            if (replenishPlan != null)
            {
                res += $"{replenishPlan.SourceWarehouse?.Name}{this.Separator.ToString()}";
                res += $"{replenishPlan.StayWarehouse?.Name}{this.Separator.ToString()}";
                // The table name comes from the repository's entity metadata for ReplenishPlan,
                // not from the object, so it is the same for every plan.
                MetaModel.EntityMeta entityMeta = RepositoryFactory.Find<ReplenishPlan>().EntityMeta;
                var tableName = entityMeta.TableMeta.TableName;
                res += $"{tableName}{this.Separator.ToString()}";
                // CreateBy and UpdateBy are written as their raw values through ToString; they are
                // not resolved to employee names.
                res += $"{replenishPlan.CreateBy.ToString()}{this.Separator.ToString()}";
                res += $"{replenishPlan.UpdateBy.ToString()}{this.Separator.ToString()}";
            }

            ReplenishPlanDetail replenishPlanDetail = data as ReplenishPlanDetail;
            if (replenishPlanDetail != null)
            {
                // Values are read through null-conditional chains such as Item?.Unit?.Name, so a
                // missing item or unit gives an empty field instead of an exception.
                res += $"{replenishPlanDetail.Item?.Code}{this.Separator.ToString()}";
                res += $"{replenishPlanDetail.Item?.Name}{this.Separator.ToString()}";
                res += $"{replenishPlanDetail.Item?.SpecificationModel}{this.Separator.ToString()}";
                res += $"{replenishPlanDetail.Item?.Unit?.Name}{this.Separator.ToString()}";
                res += $"{replenishPlanDetail.StorageLocation?.Name}{this.Separator.ToString()}";
                res += $"{replenishPlanDetail.ItemPackageRule?.Name}{this.Separator.ToString()}";
                res += $"{replenishPlanDetail.AssignRule?.Name}{this.Separator.ToString()}";
                res += $"{replenishPlanDetail.TurnOverRule?.Name}{this.Separator.ToString()}";
                res += $"{replenishPlanDetail.AppointStorageArea?.Name}{this.Separator.ToString()}";
                res += $"{replenishPlanDetail.AppointLocation?.Name}{this.Separator.ToString()}";
                res += $"{replenishPlanDetail.AppointLot?.Code}{this.Separator.ToString()}";
            }

            ReplenishPlanAssign replenishPlanAssign = data as ReplenishPlanAssign;
            if (replenishPlanAssign != null)
            {
                res += $"{replenishPlanAssign.Item?.Code}{this.Separator.ToString()}";
                res += $"{replenishPlanAssign.Item?.Name}{this.Separator.ToString()}";
                res += $"{replenishPlanAssign.Item?.SpecificationModel}{this.Separator.ToString()}";
                res += $"{replenishPlanAssign.Item?.Unit?.Name}{this.Separator.ToString()}";
                res += $"{replenishPlanAssign.ItemPackageRule?.Name}{this.Separator.ToString()}";
                res += $"{replenishPlanAssign.SourceStorageLocation?.Name}{this.Separator.ToString()}";
                res += $"{replenishPlanAssign.Lot?.Code}{this.Separator.ToString()}";
                // The onhand state columns print the ToString text of the linked onhand record's
                // State, and are empty when that record is absent.
                res += $"{replenishPlanAssign.LotLpnOnhand?.State.ToString()}{this.Separator.ToString()}";
                res += $"{replenishPlanAssign.ActualStorageLocation?.Name}{this.Separator.ToString()}";
                res += $"{replenishPlanAssign.ActualLot?.Code}{this.Separator.ToString()}";
                res += $"{replenishPlanAssign.ActualLotLpnOnhand?.State.ToString()}{this.Separator.ToString()}";
                res += $"{replenishPlanAssign.PickToLocation?.Name}{this.Separator.ToString()}";
                res += $"{replenishPlanAssign.TargetLocation?.Name}{this.Separator.ToString()}";
                res += $"{replenishPlanAssign.Container?.Code}{this.Separator.ToString()}";
                res += $"{replenishPlanAssign.Operator?.Code}{this.Separator.ToString()}";
                res += $"{replenishPlanAssign.Executor?.Code}{this.Separator.ToString()}";
                res += $"{replenishPlanAssign.Closeor?.Code}{this.Separator.ToString()}";
            }

            return res;
        }
    }
}
