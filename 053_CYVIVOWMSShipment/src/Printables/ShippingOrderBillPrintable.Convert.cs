/*
 * Extends the shipping order bill print export with derived columns for the order header, its
 * detail lines, its assignment lines and its serial-number rows. GetPropertys appends column names
 * per type after the base ones. ConverterData appends the matching values to the base row, each
 * followed by the separator, so the two lists must keep the same order and length. Several values
 * are fetched while converting rather than read from navigation properties: employees and the work
 * order by id, a customer item alias through ItemExtController, and a source work order number
 * through IReceipt. Each converted row may therefore cost extra lookups.
 */
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Prints;
using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Resources.Employees;
using CYVIVO.ShipPlan.DeliveryPlans;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace CYVIVO.WMS.Shipment.Printables
{
    /// <summary>
    /// 发运单打印类
    /// </summary>
    public partial class ShippingOrderBillPrintable : BillPrintable<ShippingOrder>
    {
        /// <summary>
        /// 获取属性，进行属性补填
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            // Names are appended to the base list, so they form the trailing columns. The type is
            // compared exactly, and the default null matches no branch, so only the base names are
            // returned.
            List<string> res = base.GetPropertys(type).ToList();
            if (type == typeof(ShippingOrder))
            {
                // Twenty-one header columns, in the same order as the values ConverterData writes
                // for ShippingOrder. The creator and updater appear both as raw ids and as
                // resolved employee code and name.
                res.Add(nameof(ShippingOrder.R_TransactionName));
                res.Add(nameof(ShippingOrder.R_ShippingWareHouseName));
                res.Add(nameof(ShippingOrder.R_CustomerName));
                res.Add(nameof(ShippingOrder.R_SupplierName));
                res.Add(nameof(ShippingOrder.R_EnterpriseName));
                res.Add(nameof(ShippingOrder.R_TableName));
                res.Add(nameof(ShippingOrder.R_CreateBy));
                res.Add(nameof(ShippingOrder.R_UpdateBy));
                res.Add(nameof(ShippingOrder.R_CreateByCode));
                res.Add(nameof(ShippingOrder.R_CreateByName));
                res.Add(nameof(ShippingOrder.R_UpdateByCode));
                res.Add(nameof(ShippingOrder.R_UpdateByName));
                res.Add(nameof(ShippingOrder.R_CreateDate));
                res.Add(nameof(ShippingOrder.R_UpdateDate));
                res.Add(nameof(ShippingOrder.R_PickerCode));
                res.Add(nameof(ShippingOrder.R_PickerName));
                res.Add(nameof(ShippingOrder.R_ProSpecificationModel));
                res.Add(nameof(ShippingOrder.R_WorkOrderNo));
                res.Add(nameof(ShippingOrder.R_WorkOrderLineNo));
                res.Add(nameof(ShippingOrder.R_PlanBeginDate));
                res.Add(nameof(ShippingOrder.R_SaleOrderNo));
            }
            if (type == typeof(ShippingOrderDetail))
            {
                // Thirty-two detail columns. The four Alias names are filled from the
                // customer-specific item alias, and the rest from the detail's own references and
                // audit fields.
                res.Add(nameof(ShippingOrderDetail.R_ItemCode));
                res.Add(nameof(ShippingOrderDetail.R_ItemName));
                res.Add(nameof(ShippingOrderDetail.R_ItemShortDescription));
                res.Add(nameof(ShippingOrderDetail.R_ItemSpecificationModel));
                res.Add(nameof(ShippingOrderDetail.R_ItemUnitCode));
                res.Add(nameof(ShippingOrderDetail.R_ItemUnitName));
                res.Add(nameof(ShippingOrderDetail.R_TurnOverRuleCode));
                res.Add(nameof(ShippingOrderDetail.R_AssignRuleCode));
                res.Add(nameof(ShippingOrderDetail.R_AppointAreaName));
                res.Add(nameof(ShippingOrderDetail.R_AppointLocationName));
                res.Add(nameof(ShippingOrderDetail.R_AppointLotCode));
                res.Add(nameof(ShippingOrderDetail.R_AliasCode));
                res.Add(nameof(ShippingOrderDetail.R_AliasName));
                res.Add(nameof(ShippingOrderDetail.R_AliasSpecification));
                res.Add(nameof(ShippingOrderDetail.R_AliasUnit));
                res.Add(nameof(ShippingOrderDetail.R_TableName));
                res.Add(nameof(ShippingOrderDetail.R_CreateBy));
                res.Add(nameof(ShippingOrderDetail.R_UpdateBy));
                res.Add(nameof(ShippingOrderDetail.R_CreateByCode));
                res.Add(nameof(ShippingOrderDetail.R_CreateByName));
                res.Add(nameof(ShippingOrderDetail.R_UpdateByCode));
                res.Add(nameof(ShippingOrderDetail.R_UpdateByName));
                res.Add(nameof(ShippingOrderDetail.R_CreateDate));
                res.Add(nameof(ShippingOrderDetail.R_UpdateDate));
                res.Add(nameof(ShippingOrderDetail.R_ItemManagerName));
                res.Add(nameof(ShippingOrderDetail.R_ProductBatch));
                res.Add(nameof(ShippingOrderDetail.R_SourceErpWarehouse));
                res.Add(nameof(ShippingOrderDetail.R_ToErpWarehouse));
                res.Add(nameof(ShippingOrderDetail.R_FEvtatroZczh1));
                res.Add(nameof(ShippingOrderDetail.R_FEvtatroYxqx));
                res.Add(nameof(ShippingOrderDetail.R_ProductType));
                res.Add(nameof(ShippingOrderDetail.R_IsCheckSN));
              
            }
            if (type == typeof(ShippingOrderAssign))
            {
                // Fourteen assignment columns; R_SourceWOs holds the work order number looked up
                // through IReceipt.
                res.Add(nameof(ShippingOrderAssign.R_ItemCode));
                res.Add(nameof(ShippingOrderAssign.R_ItemName));
                res.Add(nameof(ShippingOrderAssign.R_SourceLocationName));
                res.Add(nameof(ShippingOrderAssign.R_SourceLotCode));
                res.Add(nameof(ShippingOrderAssign.R_PickingLocationName));
                res.Add(nameof(ShippingOrderAssign.R_TargetLocationName));
                res.Add(nameof(ShippingOrderAssign.R_AssignerCode));
                res.Add(nameof(ShippingOrderAssign.R_PickerCode));
                res.Add(nameof(ShippingOrderAssign.R_ProductBatch));
                res.Add(nameof(ShippingOrderAssign.R_LineNo));
                res.Add(nameof(ShippingOrderAssign.R_ItemSpecificationModel));
                res.Add(nameof(ShippingOrderAssign.R_UnitName));
                res.Add(nameof(ShippingOrderAssign.R_ShippingDate));
                res.Add(nameof(ShippingOrderAssign.R_SourceWOs));
            }
            if (type == typeof(ShippingOrderSn))
            {
                // Seven serial-number columns, matching the seven values appended for
                // ShippingOrderSn.
                res.Add(nameof(ShippingOrderSn.R_ItemCode));
                res.Add(nameof(ShippingOrderSn.R_ItemName));
                res.Add(nameof(ShippingOrderSn.R_ShippingOrderDetailLineNo));
                res.Add(nameof(ShippingOrderSn.R_ShippingOrderDetailItemCode));
                res.Add(nameof(ShippingOrderSn.R_ShippingOrderNo));
                res.Add(nameof(ShippingOrderSn.R_ShipperCode));
                res.Add(nameof(ShippingOrderSn.R_ShipperName));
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
            // Only appends to the base string. Every value is followed by the separator even when
            // empty, which keeps later fields aligned with the names from GetPropertys. An object
            // of none of the four types gets the base string back unchanged.
            var res = base.ConverterData(data);
            ShippingOrder shippingOrder = data as ShippingOrder;
            if (shippingOrder != null)
            {
                // Employees are loaded by the stored creator and updater ids so that their code
                // and name can be printed next to the raw ids.
                Employee createByEmployee = RF.GetById<Employee>(shippingOrder.CreateBy);
                Employee updateByEmployee = new Employee();
                // The work order is fetched by id. When none is found, the spec, number and line
                // number fields stay empty strings. The spec comes from the work order's product,
                // not from the shipping order itself.
                var workorder = RF.GetById<WorkOrder>(shippingOrder.WorkOrderId);
                var specificationmodel = string.Empty;
                var workorderNo = string.Empty;
                var workorderLineNo = string.Empty;
                if (workorder != null)
                {
                    var product = RF.GetById<Items.Item>(workorder.ProductId);
                    specificationmodel = product.SpecificationModel;
                    workorderNo = workorder.No;
                    workorderLineNo = workorder.ErpWorkOrderLineNo;
                }
                // When the same person created and last updated the order, the creator record is
                // reused and a second lookup is saved. For example, CreateBy 5 and UpdateBy 5
                // print the same code and name in both employee column pairs.
                if (shippingOrder.CreateBy != shippingOrder.UpdateBy)
                    updateByEmployee = RF.GetById<Employee>(shippingOrder.UpdateBy);
                else
                    updateByEmployee = createByEmployee;
                res += $"{shippingOrder.Transaction?.Name}{this.Separator.ToString()}";
                res += $"{shippingOrder.ShippingWareHouse?.Name}{this.Separator.ToString()}";
                res += $"{shippingOrder.Customer?.Name}{this.Separator.ToString()}";
                res += $"{shippingOrder.Supplier?.Name}{this.Separator.ToString()}";
                res += $"{shippingOrder.Enterprise?.Name}{this.Separator.ToString()}";
                // The table name comes from repository metadata, so it is identical for every
                // ShippingOrder.
                MetaModel.EntityMeta entityMeta = RepositoryFactory.Find<ShippingOrder>().EntityMeta;
                var tableName = entityMeta.TableMeta.TableName;
                res += $"{tableName}{this.Separator.ToString()}";
                res += $"{shippingOrder.CreateBy.ToString()}{this.Separator.ToString()}";
                res += $"{shippingOrder.UpdateBy.ToString()}{this.Separator.ToString()}";
                res += $"{createByEmployee?.Code}{this.Separator.ToString()}";
                res += $"{createByEmployee?.Name}{this.Separator.ToString()}";
                res += $"{updateByEmployee?.Code}{this.Separator.ToString()}";
                res += $"{updateByEmployee?.Name}{this.Separator.ToString()}";
                // Dates use a fixed pattern: four-digit year, month and day joined by slashes,
                // then 24-hour hours, minutes and seconds.
                res += $"{shippingOrder?.CreateDate.ToString("yyyy/MM/dd HH:mm:ss")}{this.Separator.ToString()}";
                res += $"{shippingOrder?.UpdateDate.ToString("yyyy/MM/dd HH:mm:ss")}{this.Separator.ToString()}";
                res += $"{shippingOrder.Picker?.Code}{this.Separator.ToString()}";
                res += $"{shippingOrder.Picker?.Name}{this.Separator.ToString()}";
                res += $"{specificationmodel}{this.Separator.ToString()}";
                res += $"{workorderNo}{this.Separator.ToString()}";
                res += $"{workorderLineNo}{this.Separator.ToString()}";
                // These two values read the WorkOrder navigation on the order, unlike the number
                // fields above, which use the work order fetched by id. An absent WorkOrder leaves
                // both fields empty.
                res += $"{shippingOrder?.WorkOrder?.PlanBeginDate.ToString("yyyy/MM/dd HH:mm:ss")}{this.Separator.ToString()}";
                res += $"{shippingOrder?.WorkOrder?.SaleOrderNo}{this.Separator.ToString()}";
            }
            ShippingOrderDetail shippingOrderDetail = data as ShippingOrderDetail;
            if (shippingOrderDetail != null)
            {
                // Same employee resolution as for the order header: the updater lookup is skipped
                // when the updater equals the creator.
                Employee createByEmployee = RF.GetById<Employee>(shippingOrderDetail.CreateBy);
                Employee updateByEmployee = new Employee();
                if (shippingOrderDetail.CreateBy != shippingOrderDetail.UpdateBy)
                    updateByEmployee = RF.GetById<Employee>(shippingOrderDetail.UpdateBy);
                else
                    updateByEmployee = createByEmployee;
                // Alias values default to empty. They stay empty when the parent order is not
                // loaded, when it has no customer, or when no alias exists for this item and
                // customer pair.
                var code = string.Empty;
                var name = string.Empty;
                var specificationModel = string.Empty;
                var unitName = string.Empty;
                if (shippingOrderDetail.ShippingOrder != null && shippingOrderDetail.ShippingOrder.CustomerId.HasValue)
                {
                    // The alias is looked up by the detail's item id and the order's customer id,
                    // through ItemExtController, which is resolved from the runtime service
                    // container on each call.
                    var srv = AppRuntime.Service.Resolve<ItemExtController>();
                    var itmCusAlias = srv.GetItemCusotmerAlias(shippingOrderDetail.ItemId, shippingOrderDetail.ShippingOrder.CustomerId.Value);
                    if (itmCusAlias != null)
                    {
                        code = itmCusAlias.CodeAlias;
                        name = itmCusAlias.NameAlias;
                        specificationModel = itmCusAlias.SpecificationAlias;
                        unitName = itmCusAlias.UnitName;
                    }
                }
                MetaModel.EntityMeta entityMeta = RepositoryFactory.Find<ShippingOrderDetail>().EntityMeta;
                var tableName = entityMeta.TableMeta.TableName;
                res += $"{shippingOrderDetail.Item?.Code}{this.Separator.ToString()}";
                res += $"{shippingOrderDetail.Item?.Name}{this.Separator.ToString()}";
                res += $"{shippingOrderDetail.Item?.ShortDescription}{this.Separator.ToString()}";
                res += $"{shippingOrderDetail.Item?.SpecificationModel}{this.Separator.ToString()}";
                res += $"{shippingOrderDetail.Item?.Unit?.Code}{this.Separator.ToString()}";
                res += $"{shippingOrderDetail.Item?.Unit?.Name}{this.Separator.ToString()}";
                res += $"{shippingOrderDetail.TurnOverRule?.Code}{this.Separator.ToString()}";
                res += $"{shippingOrderDetail.AssignRule?.Code}{this.Separator.ToString()}";
                res += $"{shippingOrderDetail.AppointStorageArea?.Name}{this.Separator.ToString()}";
                res += $"{shippingOrderDetail.AppointStorageLocation?.Name}{this.Separator.ToString()}";
                res += $"{shippingOrderDetail.AppointLot?.Code}{this.Separator.ToString()}";
                // The alias code, name, spec and unit fill R_AliasCode, R_AliasName,
                // R_AliasSpecification and R_AliasUnit, in that order.
                res += $"{code}{this.Separator.ToString()}";
                res += $"{name}{this.Separator.ToString()}";
                res += $"{specificationModel}{this.Separator.ToString()}";
                res += $"{unitName}{this.Separator.ToString()}";
                res += $"{tableName}{this.Separator.ToString()}";
                res += $"{shippingOrderDetail.CreateBy.ToString()}{this.Separator.ToString()}";
                res += $"{shippingOrderDetail.UpdateBy.ToString()}{this.Separator.ToString()}";
                res += $"{createByEmployee?.Code}{this.Separator.ToString()}";
                res += $"{createByEmployee?.Name}{this.Separator.ToString()}";
                res += $"{updateByEmployee?.Code}{this.Separator.ToString()}";
                res += $"{updateByEmployee?.Name}{this.Separator.ToString()}";
                res += $"{shippingOrderDetail?.CreateDate.ToString("yyyy/MM/dd HH:mm:ss")}{this.Separator.ToString()}";
                res += $"{shippingOrderDetail?.UpdateDate.ToString("yyyy/MM/dd HH:mm:ss")}{this.Separator.ToString()}";
                res += $"{shippingOrderDetail.Item?.ItemManager?.Name}{this.Separator.ToString()}";
                // The product batch column takes LotAtt04 of the appointed lot, and is empty when
                // no lot is appointed.
                res += $"{shippingOrderDetail?.AppointLot?.LotAtt04}{this.Separator.ToString()}";
                res += $"{shippingOrderDetail?.SourceErpWarehouse?.Name}{this.Separator.ToString()}";
                res += $"{shippingOrderDetail?.ToErpWarehouse?.Name}{this.Separator.ToString()}";
                res += $"{shippingOrderDetail?.Item?.FEvtatroZczh1}{this.Separator.ToString()}";
                res += $"{shippingOrderDetail?.Item?.FEvtatroYxqx}{this.Separator.ToString()}";
                // The product type prints its display label from ToLabel, and is empty when no
                // type is set.
                res += $"{shippingOrderDetail?.ProductType?.ToLabel()}{this.Separator.ToString()}";
                res += $"{shippingOrderDetail?.IsCheckSn}{this.Separator.ToString()}";

            }

            ShippingOrderAssign shippingOrderAssign = data as ShippingOrderAssign;
            if (shippingOrderAssign != null)
            {
                // The source work order number is looked up only when an item is attached. The lot
                // code passed along may be null when the assignment has no lot.
                string orgWorkOrderNo = string.Empty;
                if (shippingOrderAssign.Item != null)
                {
                    orgWorkOrderNo = AppRuntime.Service.Resolve<IReceipt>().GetResourceWorkOrderByItemId(shippingOrderAssign.Item.Id, shippingOrderAssign.Lot?.Code);
                }
                res += $"{shippingOrderAssign.Item?.Code}{this.Separator.ToString()}";
                res += $"{shippingOrderAssign.Item?.Name}{this.Separator.ToString()}";
                res += $"{shippingOrderAssign.SourceStorageLocation?.Name}{this.Separator.ToString()}";
                res += $"{shippingOrderAssign.Lot?.Code}{this.Separator.ToString()}";
                res += $"{shippingOrderAssign.PickingStorageLocation?.Name}{this.Separator.ToString()}";
                res += $"{shippingOrderAssign.TargetStorageLocation?.Name}{this.Separator.ToString()}";
                res += $"{shippingOrderAssign.Assigner?.Code}{this.Separator.ToString()}";
                res += $"{shippingOrderAssign.Picker?.Code}{this.Separator.ToString()}";
                // Same batch source as on detail lines: the assigned lot's LotAtt04.
                res += $"{shippingOrderAssign.Lot?.LotAtt04}{this.Separator.ToString()}";
                // Line number of the detail this assignment belongs to. This read has no
                // null-conditional, so ShippingOrderDetail must be set.
                res += $"{shippingOrderAssign.ShippingOrderDetail.LineNo}{this.Separator.ToString()}";
                res += $"{shippingOrderAssign.Item?.SpecificationModel}{this.Separator.ToString()}";
                res += $"{shippingOrderAssign.Item?.Unit?.Name}{this.Separator.ToString()}";
                // ShippingDate is nullable here, so an unset date prints as an empty field; a set
                // date uses the same pattern as above.
                res += $"{shippingOrderAssign?.ShippingDate?.ToString("yyyy/MM/dd HH:mm:ss")}{this.Separator.ToString()}";
                res += $"{orgWorkOrderNo}{this.Separator.ToString()}";

            }

            ShippingOrderSn shippingOrderSn = data as ShippingOrderSn;
            if (shippingOrderSn != null)
            {
                // A serial-number row prints its own item and, separately, the item of the detail
                // line it belongs to, plus the order number and the shipper.
                res += $"{shippingOrderSn.Item?.Code}{this.Separator.ToString()}";
                res += $"{shippingOrderSn.Item?.Name}{this.Separator.ToString()}";
                res += $"{shippingOrderSn.ShippingOrderDetail?.LineNo}{this.Separator.ToString()}";
                res += $"{shippingOrderSn.ShippingOrderDetail?.Item?.Code}{this.Separator.ToString()}";
                res += $"{shippingOrderSn.ShippingOrder?.No}{this.Separator.ToString()}";
                res += $"{shippingOrderSn.Shipper?.Code}{this.Separator.ToString()}";
                res += $"{shippingOrderSn.Shipper?.Name}{this.Separator.ToString()}";
            }
            return res;
        }
    }
}
