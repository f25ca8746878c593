using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.SystemExtension;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Resources.Employees;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Articles;
using CYVIVO.Items.ItemExts;

namespace CYVIVO.WMS.Shipment.Printables
{
    /// <summary>
    /// 发运单据打印
    /// </summary>
    [DisplayName("发运单")]
    [Serializable]
    public class ShippingOrderBillPrintable : BillPrintable<ShippingOrder>
    {
        /// <summary>
        /// Caches employees looked up for detail rows, keyed by creator or updater id. The cache
        /// lasts as long as this instance, so an id that repeats across rows is fetched once.
        /// </summary>
        public Dictionary<double, Employee> _detailEmployee = new Dictionary<double, Employee>();
        /// <summary>
        /// The same cache for shipping order header rows. Header and detail rows keep separate
        /// caches.
        /// </summary>
        public Dictionary<double, Employee> _Employee = new Dictionary<double, Employee>();

        /// <summary>
        /// Detail table name. It is read from repository metadata on the first detail row and
        /// reused after that.
        /// </summary>
        public string _detailTableName;


        /// <summary>
        /// 获取反射列
        /// </summary>
        /// <param name="type">表名</param>
        /// <returns></returns>
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            // Each name added below lines up by position with the value ConverterData appends for
            // the same type. Adding, removing or reordering a name needs the same change there.
            // Types not listed here get only the base columns.
            var list = base.GetPropertys(type).ToList();
            if (type == typeof(ShippingOrder))
            {
                list.Add("R_TransactionName");
                list.Add("R_ShippingWareHouseName");
                list.Add("R_CustomerName");
                list.Add("R_SupplierName");
                list.Add("R_EnterpriseName");
                list.Add("R_TableName");
                list.Add("R_CreateBy");
                list.Add("R_UpdateBy");
                list.Add("R_CreateByCode");
                list.Add("R_CreateByName");
                list.Add("R_UpdateByCode");
                list.Add("R_UpdateByName");
                list.Add("R_CreateDate");
                list.Add("R_UpdateDate");
                list.Add("R_PickerCode");
                list.Add("R_PickerName");
                list.Add("R_ProSpecificationModel");
                list.Add("R_WorkOrderNo");
                list.Add("R_WorkOrderLineNo");
                list.Add("R_PlanBeginDate");
                list.Add("R_SaleOrderNo");
                list.Add("R_OemSituation");
                list.Add("R_DeliveryReq");
            }
            if (type == typeof(ShippingOrderDetail))
            {
                list.Add("R_ItemCode");
                list.Add("R_ItemName");
                list.Add("R_ItemShortDescription");
                list.Add("R_ItemSpecificationModel");
                list.Add("R_ItemUnitCode");
                list.Add("R_ItemUnitName");
                list.Add("R_TurnOverRuleCode");
                list.Add("R_AssignRuleCode");
                list.Add("R_AppointAreaName");
                list.Add("R_AppointLocationName");
                list.Add("R_AppointLotCode");
                list.Add("R_AliasCode");
                list.Add("R_AliasName");
                list.Add("R_AliasSpecification");
                list.Add("R_AliasUnit");
                list.Add("R_TableName");
                list.Add("R_CreateBy");
                list.Add("R_UpdateBy");
                list.Add("R_CreateByCode");
                list.Add("R_CreateByName");
                list.Add("R_UpdateByCode");
                list.Add("R_UpdateByName");
                list.Add("R_CreateDate");
                list.Add("R_UpdateDate");
                list.Add("R_ItemManagerName");

                // Filled from the appointed lot's LotAtt04.
                list.Add("R_ProductBatch");
                list.Add("R_SourceErpWarehouse");
                list.Add("R_ToErpWarehouse");
                list.Add("R_FEvtatroZczh1");
                list.Add("R_FEvtatroYxqx");
                list.Add("R_ProductType");
                list.Add("R_IsCheckSN");
                list.Add("R_Sfkb");
            }
            if (type == typeof(ShippingOrderAssign))
            {
                list.Add("R_ItemCode");
                list.Add("R_ItemName");
                list.Add("R_SourceLocationName");
                list.Add("R_SourceLotCode");
                list.Add("R_PickingLocationName");
                list.Add("R_TargetLocationName");
                list.Add("R_AssignerCode");
                list.Add("R_PickerCode");
                // Filled from the assigned lot's LotAtt04.
                list.Add("R_ProductBatch");
                list.Add("R_LineNo");
                list.Add("R_ItemSpecificationModel");
                list.Add("R_UnitName");
                list.Add("R_ShippingDate");
                list.Add("R_SourceWOs");
                list.Add("R_LotAtt06");
                list.Add("R_LotAtt11");
                list.Add("R_UdiModelName");
            }
            if (type == typeof(ShippingOrderSn))
            {
                list.Add("R_ItemCode");
                list.Add("R_ItemName");
                list.Add("R_ShippingOrderDetailLineNo");
                list.Add("R_ShippingOrderDetailItemCode");
                list.Add("R_ShippingOrderNo");
                list.Add("R_ShipperCode");
                list.Add("R_ShipperName");
            }

            return list;
        }

        /// <summary>
        /// 填写数据，根据metadata的定义
        /// </summary>
        /// <param name="data">打印数据</param>
        /// <returns></returns>
        public override string ConverterData(object data)
        {
            // Type-specific values are appended after the base output. Each value, including the
            // last, is followed by Separator.
            string result = base.ConverterData(data);
            ShippingOrder mainData = data as ShippingOrder;
            if (mainData != null)
            {
                Employee ByEmployee = null;
                Employee UpdateEmployee = null;
                double createby = mainData.CreateBy;
                double updateby = mainData.UpdateBy;

                if (!_Employee.TryGetValue(createby, out ByEmployee))
                {
                    ByEmployee = RF.GetById<Employee>(createby);
                    // An id with no employee record is stored as an empty Employee, so it is not
                    // fetched again on later rows. The current row still holds null here and
                    // prints an empty code and name.
                    _Employee[createby] = ByEmployee ?? new Employee();
                }
                // When creator and updater share one id, the updater reuses the creator's record
                // instead of doing a second lookup.
                if (createby != updateby)
                {
                    if (!_Employee.TryGetValue(updateby, out UpdateEmployee))
                    {
                        UpdateEmployee = RF.GetById<Employee>(updateby);
                        _Employee[updateby] = UpdateEmployee ?? new Employee();
                    }
                }
                else
                {
                    UpdateEmployee = ByEmployee;
                }

                // Work order number, line number and product model come from this lookup by
                // WorkOrderId. Plan date and sale order number further on come from the WorkOrder
                // navigation property instead.
                var workorder = RF.GetById<WorkOrder>(mainData.WorkOrderId);

                // These stay empty when no work order is found, which keeps their columns in
                // place.
                string proSpecificationModel = string.Empty;
                string workOrderNo = string.Empty;
                string workOrderLineNo = string.Empty;
                if (workorder != null)
                {
                    Item item = RF.GetById<Item>(workorder.ProductId);
                    proSpecificationModel = item.SpecificationModel;
                    workOrderNo = workorder.No;
                    workOrderLineNo = workorder.ErpWorkOrderLineNo;
                }
                result += mainData.TransactionName + Separator + mainData.ShippingWareHouse?.Name + Separator + mainData.CustomerName + Separator + mainData.SupplierName + Separator + mainData.EnterpriseName + Separator;
                var tableName = RepositoryFactory.Find<ShippingOrder>().EntityMeta.TableMeta.TableName;
                // Null values concatenate as empty text. A missing picker, work order or customer
                // leaves an empty column and never shifts the columns after it.
                result += tableName + Separator + mainData.CreateBy.ToString() + Separator + mainData.UpdateBy.ToString() + Separator + ByEmployee?.Code + Separator + ByEmployee?.Name + Separator + UpdateEmployee?.Code + Separator + UpdateEmployee?.Name + Separator + mainData?.CreateDate.ToString("yyyy/MM/dd HH:mm:ss") + Separator + mainData?.UpdateDate.ToString("yyyy/MM/dd HH:mm:ss") +
                    Separator + mainData.Picker?.Code + Separator + mainData.Picker?.Name + Separator + proSpecificationModel + Separator + workOrderNo + Separator + workOrderLineNo + Separator + mainData?.WorkOrder?.PlanBeginDate.ToString("yyyy/MM/dd HH:mm:ss") + Separator + mainData?.WorkOrder?.SaleOrderNo + Separator + mainData?.Customer?.OemSituation.ToString() + Separator + mainData?.DeliveryReq + Separator;

            }
            ShippingOrderDetail shipData = data as ShippingOrderDetail;
            if (shipData != null)
            {
                Employee shipByEmployee = null;
                Employee shipUpdateEmployee = null;
                double shipCreateby = shipData.CreateBy;
                double shipUpdateby = shipData.UpdateBy;

                // Same lookup as for the header, against the detail cache.
                if (!_detailEmployee.TryGetValue(shipCreateby, out shipByEmployee))
                {
                    shipByEmployee = RF.GetById<Employee>(shipCreateby);
                    _detailEmployee[shipCreateby] = shipByEmployee ?? new Employee();
                }
                if (shipCreateby != shipUpdateby)
                {
                    if (!_detailEmployee.TryGetValue(shipUpdateby, out shipUpdateEmployee))
                    {
                        shipUpdateEmployee = RF.GetById<Employee>(shipUpdateby);
                        _detailEmployee[shipUpdateby] = shipUpdateEmployee ?? new Employee();
                    }
                }
                else
                {
                    shipUpdateEmployee = shipByEmployee;
                }

                // The four alias columns stay empty when the order has no customer or the item has
                // no alias for that customer.
                string clientItemCode = string.Empty;
                string clientItemName = string.Empty;
                string clientItemSpecificationModel = string.Empty;
                string clientItemUnitName = string.Empty;
                if (shipData.ShippingOrder?.CustomerId != null)
                {
                    var itemCusotmercodealias = AppRuntime.Service.Resolve<Common.ItemExtController>()
                    .GetItemCusotmerAlias(shipData.ItemId, shipData.ShippingOrder.CustomerId.Value);

                    if (itemCusotmercodealias != null)
                    {
                        clientItemCode = itemCusotmercodealias.CodeAlias;
                        clientItemName = itemCusotmercodealias.NameAlias;
                        clientItemSpecificationModel = itemCusotmercodealias.SpecificationAlias;
                        clientItemUnitName = itemCusotmercodealias.UnitName;
                    }
                }

                // Looked up only once per instance; later detail rows reuse the stored name.
                if (string.IsNullOrEmpty(this._detailTableName))
                {
                    var tableName = RepositoryFactory.Find<ShippingOrderDetail>().EntityMeta.TableMeta.TableName;
                    this._detailTableName = tableName;
                }
                // The order here must match the ShippingOrderDetail names in GetPropertys. The
                // four alias values sit between the appointed lot code and the table name.
                result += shipData.ItemCode + Separator + shipData.ItemName + Separator + shipData.ItemShortDescription + Separator + shipData.ItemSpecificationModel + Separator + shipData.ItemUnitCode + Separator + shipData.ItemUnitName + Separator + shipData.TurnOverRuleCode + Separator +
                 shipData.AssignRuleCode + Separator + shipData.AppointStorageAreaName + Separator + shipData.AppointStorageLocationName + Separator + shipData.AppointLotCode + Separator
                 + clientItemCode + Separator + clientItemName + Separator + clientItemSpecificationModel + Separator + clientItemUnitName + Separator
                 + this._detailTableName + Separator + shipData.CreateBy.ToString() + Separator + shipData.UpdateBy.ToString()
                 + Separator + shipByEmployee?.Code + Separator + shipByEmployee?.Name + Separator + shipUpdateEmployee?.Code + Separator + shipUpdateEmployee?.Name + Separator + shipData?.CreateDate.ToString("yyyy/MM/dd HH:mm:ss") + Separator + shipData?.UpdateDate.ToString("yyyy/MM/dd HH:mm:ss") + Separator + shipData.ItemItemManagerName + Separator +
                 //ProductBatch
                 shipData?.AppointLotLotAtt04 + Separator + shipData?.SourceErpWarehouseName + Separator + shipData?.ToErpWarehouseName + Separator +
                 shipData?.ItemFEvtatroZczh1 + Separator + shipData?.ItemFEvtatroYxqx + Separator + shipData?.ProductType?.ToLabel() + Separator + shipData?.IsCheckSn + Separator + shipData?.Item?.FEvtatroSfkb?.ToLabel() + Separator;
            }

            ShippingOrderAssign assignData = data as ShippingOrderAssign;
            if (assignData != null)
            {
                string appearance = string.Empty;
                // When no product model is reachable, the lookup is called with id 0.
                var registerInfo = AppRuntime.Service.Resolve<MES.RegisterInfos.RegisterInfoController>().GetById(mainData?.WorkOrder?.Product?.Model?.RegisterInfoId ?? 0);

                // A missing ShippingDate prints as DateTime.MinValue in the given format rather
                // than as an empty column. The UDI model comes from the registration info and
                // falls back to the item's own UdiModel when none is found.
                result += assignData.ItemCode + Separator + assignData.ItemName + Separator + assignData.SourceStorageLocationName + Separator + assignData.LotCode + Separator + assignData.PickingStorageLocation?.Name + Separator + assignData.TargetStorageLocation?.Name + Separator + assignData.AssignerCode + Separator + assignData.PickerCode + Separator +
                    assignData.LotLotAtt04 + Separator + assignData.ShippingOrderDetailLineNo + Separator + assignData.ItemSpecificationModel + Separator + assignData.ItemUnitName + Separator + assignData?.ShippingDate.GetValueOrDefault().ToString("yyyy/MM/dd HH:mm:ss") + Separator + appearance + Separator +
                    assignData.PickingLotLotAtt06 + Separator + assignData.PickingLotLotAtt11 + Separator + (registerInfo?.UdiModel ?? assignData.Item?.UdiModel) + Separator;
            }
            return result;
        }
    }
}
