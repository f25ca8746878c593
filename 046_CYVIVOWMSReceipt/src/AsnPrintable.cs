/*
 * Adds ASN-specific columns to bill printing for five entity types: Asn, AsnDetail, AsnDisk,
 * AsnSchedule and AsnDeliveryDetail. GetPropertys appends the column names for a type after the
 * base names. ConverterData appends the matching values after the base row text, each followed by
 * Separator. The two methods work as a pair: the nth name added for a type describes the nth value
 * added for it, so any column added, removed or moved in one must be mirrored in the other.
 * ConverterData also fetches related data while it builds a row: employees for the creator and
 * updater, a customer looked up by name, and packing labels for delivery lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Shipment;
using CYVIVO.MetaModel;
using CYVIVO.Packages;
using System.ComponentModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.CSM.Customers;
using CYVIVO.Services;
using CYVIVO.Common;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.WMS.Interfaces;

namespace CYVIVO.WMS.Receipt
{
    [DisplayName("ASN打印")]
    [Serializable]
    public class AsnPrintable : BillPrintable<Asn>
    {
        /// <summary>
        /// Starts from the base column list and appends names for the requested type; a null or
        /// unlisted type gets the base list alone. Names are plain strings matched to values only
        /// by position.
        /// </summary>
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            var enumerable = base.GetPropertys(type);
            var list = enumerable.ToList();
            // 23 Asn columns, in the order ConverterData emits them: five reference code/name
            // pairs, the table name, raw creator and updater ids, employee code/name pairs, two
            // timestamps, three work order fields and the OEM flag.
            if (type == typeof(Asn))
            {
                list.Add("R_TransactionCode");
                list.Add("R_TransactionName");
                list.Add("R_WarehouseCode");
                list.Add("R_WarehouseName");
                list.Add("R_SupplierCode");
                list.Add("R_SupplierName");
                list.Add("R_CustomerCode");
                list.Add("R_CustomerName");
                list.Add("R_EnterpriseCode");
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
                list.Add("R_ErpWorkOrderNo");
                list.Add("R_No");
                list.Add("R_ErpWorkOrderLineNo");
                list.Add("R_OemSituation");
            }
            // 31 AsnDetail columns; the last three (OEM flag, delivery requirement, target ERP
            // warehouse) come from lookups ConverterData makes before building the row.
            if (type == typeof(AsnDetail))
            {
                list.Add("R_ItemCode");
                list.Add("R_ItemName");
                list.Add("R_ItemDesc");
                list.Add("R_ItemSpecificationModel");
                list.Add("R_ItemUnitCode");
                list.Add("R_ItemUnitName");
                list.Add("R_PackageRuleCode");
                list.Add("R_PackageRuleName");
                list.Add("R_PackageUnitCode");
                list.Add("R_PackageUnitName");
                list.Add("R_ReceiveLocCode");
                list.Add("R_ReceiveLocName");
                list.Add("R_PlanLocCode");
                list.Add("R_PlanLocName");
                list.Add("R_GroudingLocCode");
                list.Add("R_GroudingLocName");
                list.Add("R_PoNo");
                list.Add("R_PoLineNo");
                list.Add("R_PoItemUnitCode");
                list.Add("R_PoItemUnitName");
                list.Add("R_CreateByCode");
                list.Add("R_CreateByName");
                list.Add("R_UpdateByCode");
                list.Add("R_UpdateByName");
                list.Add("R_InspResultDisplay");
                list.Add("R_CreateDate");
                list.Add("R_UpdateDate");
                list.Add("R_ItemManagerName");
                list.Add("R_OemSituation");
                list.Add("R_DeliveryReq");
                list.Add("R_ToErpWarehouseName");
            }
            // 11 AsnDisk columns: five item fields, then code/name pairs for the advise, plan and
            // grounding locations.
            if (type == typeof(AsnDisk))
            {
                list.Add("R_ItemCode");
                list.Add("R_ItemName");
                list.Add("R_ItemDesc");
                list.Add("R_SpecificationModel");
                list.Add("R_UnitCode");
                list.Add("R_AdviseLocCode");
                list.Add("R_AdviseLocName");
                list.Add("R_PlanLocCode");
                list.Add("R_PlanLocName");
                list.Add("R_GroudingLocCode");
                list.Add("R_GroudingLocName");

            }
            // Four AsnSchedule columns, copied directly from the entity's own strings.
            if (type == typeof(AsnSchedule))
            {
                list.Add("R_WhDeliveryAddress");
                list.Add("R_WhCompany");
                list.Add("R_WhContact");
                list.Add("R_WhContactNumber");
            }
            // 22 AsnDeliveryDetail columns, prefixed Deli_ instead of R_; the prefix and spelling
            // form the key and are kept exactly as written.
            if (type == typeof(AsnDeliveryDetail))
            {
                list.Add("Deli_ItemCode");
                list.Add("Deli_ItemName");
                list.Add("Deli_ItemDescription");
                list.Add("Deli_ItemSpecificationModel");
                list.Add("Deli_ItemUnitCode");
                list.Add("Deli_ItemUnitName");
                list.Add("Deli_PackageRuleCode");
                list.Add("Deli_PackageRuleName");
                list.Add("Deli_PackageUnitCode");
                list.Add("Deli_PackageUnitName");
                list.Add("Deli_CreateByCode");
                list.Add("Deli_CreatyByName");
                list.Add("Deli_UpdateByCode");
                list.Add("Deli_UpdateByName");
                list.Add("Deli_CreatyDate");
                list.Add("Deli_UpdateDate");
                list.Add("Deli_ProductBatch");
                list.Add("Deli_ErpWarehouseCode");
                list.Add("Deli_ErpWarehouseName");
                list.Add("Deli_PoNo");
                list.Add("Deli_ItemManagerName");
                list.Add("Deli_ItemBatch");
            }
            return list;
        }

        /// <summary>
        /// Builds one row: the base text, then one Separator-terminated value for each column
        /// GetPropertys added for the runtime type of data. A null link in a ?. chain yields null,
        /// and C# string concatenation treats null as an empty string, so a missing reference
        /// leaves an empty column instead of shifting the columns after it.
        /// </summary>
        public override string ConverterData(object data)
        {
            var value = base.ConverterData(data);
            if (data is Asn)
            {
                var entity = data as Asn;
                // Creator is looked up by id. When the creator and updater ids are equal, the same
                // employee is reused, which saves a second lookup; the new Employee() placeholder
                // is replaced in both branches.
                var CreateUser = entity.CreateBy.GetById<Employee>();
                var UpdateUser = new Employee();
                if (entity.CreateBy != entity.UpdateBy)
                    UpdateUser = entity.UpdateBy.GetById<Employee>();
                else
                    UpdateUser = CreateUser;
                // First ten Asn columns: code and name of the transaction, warehouse, supplier,
                // customer and enterprise.
                value +=
                    entity?.Transaction?.Code + this.Separator +
                    entity?.Transaction?.Name + this.Separator +
                    entity?.Warehouse?.Code + this.Separator +
                    entity?.Warehouse?.Name + this.Separator +
                    entity?.Supplier?.Code + this.Separator +
                    entity?.Supplier?.Name + this.Separator +
                    entity?.Customer?.Code + this.Separator +
                    entity?.Customer?.Name + this.Separator +
                    entity?.Enterprise?.Code + this.Separator +
                    entity?.Enterprise?.Name + this.Separator
                    ;
                // Table name comes from the Asn repository's metadata, so it is the same on every
                // Asn row.
                var value2 = RepositoryFactory.Find<Asn>().EntityMeta;
                var tableName = value2.TableMeta.TableName;
                // Raw ids print before the employee code/name pairs. Dates use a four-digit year,
                // two-digit month and day, and a 24-hour clock. The OEM column prints 是 only when
                // the customer exists and its flag is true; a missing customer or false gives 否.
                value +=
                    tableName + this.Separator +
                    entity.CreateBy.ToString() + this.Separator +
                    entity.UpdateBy.ToString() + this.Separator +
                    CreateUser?.Code + this.Separator +
                    CreateUser?.Name + this.Separator +
                    UpdateUser?.Code + this.Separator +
                    UpdateUser?.Name + this.Separator +
                    entity?.CreateDate.ToString("yyyy/MM/dd HH:mm:ss") + this.Separator +
                    entity?.UpdateDate.ToString("yyyy/MM/dd HH:mm:ss") + this.Separator +
                    entity?.WorkOrder?.ErpWorkOrderNo + this.Separator +
                    entity?.WorkOrder?.No + this.Separator +
                    entity?.WorkOrder?.ErpWorkOrderLineNo + this.Separator +
                    (entity?.Customer?.OemSituation == true ? "是" : "否") + this.Separator
                    ;
            }
            if (data is AsnDetail)
            {
                var entity = data as AsnDetail;
                var CreateUser = entity.CreateBy.GetById<Employee>();
                var UpdateUser = new Employee();
                if (entity.CreateBy != entity.UpdateBy)
                    UpdateUser = entity.UpdateBy.GetById<Employee>();
                else
                    UpdateUser = CreateUser;
                // Both stay empty when FKH is empty. When FKH is set but no customer matches,
                // OemSituation becomes 否 and DeliveryReq is null, which prints as empty.
                string OemSituation = "";
                string DeliveryReq = "";

                if (entity.FKH.IsNotEmpty())
                {
                    // FKH is matched against customer names, not codes.
                    var customer = CYVIVO.AppRuntime.Service.Resolve<CYVIVO.CSM.Customers.CustomerController>().GetByName(entity.FKH);
                    OemSituation = customer?.OemSituation == true ? "是" : "否";
                    DeliveryReq = customer?.DeliveryReq;
                }

                var ToErpWarehouseName = "";
                // Name is read only for a positive id; a null or zero id leaves the column empty
                // without touching the ToErpWarehouse reference.
                if (entity.ToErpWarehouseId != null && entity.ToErpWarehouseId > 0)
                {
                    ToErpWarehouseName = entity.ToErpWarehouse.Name;
                }
                // The purchase order unit columns come from the purchase order line's item, not
                // this line's own item. The inspection result prints through ToLabel and is empty
                // when null.
                value +=
                    entity.Item?.Code + this.Separator +
                    entity.Item?.Name + this.Separator +
                    entity.Item?.Description + this.Separator +
                    entity.Item?.SpecificationModel + this.Separator +
                    entity.Item?.Unit?.Code + this.Separator +
                    entity.Item?.Unit?.Name + this.Separator +
                    entity.ItemPackageRule?.Code + this.Separator +
                    entity.ItemPackageRule?.Name + this.Separator +
                    entity.ItemPackageRuleDetail?.PackageUnit?.Code + this.Separator +
                    entity.ItemPackageRuleDetail?.PackageUnit?.Name + this.Separator +
                    entity.ReceiveStorageLocation?.Code + this.Separator +
                    entity.ReceiveStorageLocation?.Name + this.Separator +
                    entity.PlanStorageLocation?.Code + this.Separator +
                    entity.PlanStorageLocation?.Name + this.Separator +
                    entity.GroudingStorageLocation?.Code + this.Separator +
                    entity.GroudingStorageLocation?.Name + this.Separator +
                    entity.PurchaseOrder?.No + this.Separator +
                    entity.PurchaseOrderDetail?.LineNo + this.Separator +
                    entity.PurchaseOrderDetail?.Item?.Unit?.Code + this.Separator +
                    entity.PurchaseOrderDetail?.Item?.Unit?.Name + this.Separator +
                    CreateUser?.Code + this.Separator +
                    CreateUser?.Name + this.Separator +
                    UpdateUser?.Code + this.Separator +
                    UpdateUser?.Name + this.Separator +
                    entity.InspectionResult?.ToLabel() + this.Separator +
                    entity?.CreateDate.ToString("yyyy/MM/dd HH:mm:ss") + this.Separator +
                    entity?.UpdateDate.ToString("yyyy/MM/dd HH:mm:ss") + this.Separator +
                    entity?.ItemManagerName + this.Separator +
                    OemSituation + this.Separator +
                    DeliveryReq + this.Separator +
                    ToErpWarehouseName + this.Separator
                ;
            }
            // AsnDisk has no user or date columns and no lookups; its 11 values come straight from
            // the item and location references.
            if (data is AsnDisk)
            {
                var entity = data as AsnDisk;
                value +=
                    entity.Item?.Code + this.Separator +
                    entity.Item?.Name + this.Separator +
                    entity.Item?.Description + this.Separator +
                    entity.Item?.SpecificationModel + this.Separator +
                    entity.Item?.Unit?.Code + this.Separator +
                    entity.AdviseStorageLocation?.Code + this.Separator +
                    entity.AdviseStorageLocation?.Name + this.Separator +
                    entity.PlanStorageLocation?.Code + this.Separator +
                    entity.PlanStorageLocation?.Name + this.Separator +
                    entity.GroundingStorageLocation?.Code + this.Separator +
                    entity.GroundingStorageLocation?.Name + this.Separator
                ;
            }
            // Schedule values are plain strings on the entity, so no lookups are made.
            if (data is AsnSchedule)
            {
                var entity = data as AsnSchedule;
                value +=
                    entity.WhDeliveryAddress + this.Separator +
                    entity.WhCompany + this.Separator +
                    entity.WhContact + this.Separator +
                    entity.WhContactNumber + this.Separator
                ;
            }
            if (data is AsnDeliveryDetail)
            {
                var entity = data as AsnDeliveryDetail;
                // Parent Asn is loaded only for its No, which, together with the item id, selects
                // the packing labels.
                var asn = entity.AsnId.GetById<Asn>();

                // p takes the batch of the single label GetLabel returns and stays empty when
                // there is none.
                var pkgLabel = ServiceResolver.Current.Resolve<PackingLabelController>().GetLabel(asn.No, entity.ItemId);
                var p = String.Empty;
                if (pkgLabel != null)
                    p = pkgLabel.ProductBatch;
                var userH = entity.CreateBy.GetById<Employee>();
                var userC = new Employee();
                if (entity.CreateBy != entity.UpdateBy)
                    userC = entity.UpdateBy.GetById<Employee>();
                else
                    userC = userH;
                // All labels for the same ASN number and item are read next. Their non-empty
                // product batches are deduplicated and joined with commas: batches B1, empty, B1,
                // B2 give B1,B2. With no labels the column stays empty.
                var pkgLabels = ServiceResolver.Current.Resolve<PackingLabelController>().GetLabels(asn.No, entity.ItemId);
                string productBatchLabel = String.Empty;
                if (pkgLabels.Any())
                {
                    var productBatchs = pkgLabels.Where(t => !string.IsNullOrEmpty(t.ProductBatch)).Select(t => t.ProductBatch).Distinct();
                    productBatchLabel = String.Join(",", productBatchs);
                }

                // The 9th and 10th values are the purchase order line item's unit, sitting under
                // the Deli_PackageUnit names. p fills Deli_ProductBatch and the joined batch list
                // fills Deli_ItemBatch, giving 22 values to match the 22 names.
                value +=
                    entity.Item?.Code + this.Separator +
                    entity.Item?.Name + this.Separator +
                    entity.Item?.Description + this.Separator +
                    entity.Item?.SpecificationModel + this.Separator +
                    entity.Item?.Unit?.Code + this.Separator +
                    entity.Item?.Unit?.Name + this.Separator +
                    entity.ItemPackageRule?.Code + this.Separator +
                    entity.ItemPackageRule?.Name + this.Separator +
                    entity.PurchaseOrderDetail?.Item?.Unit?.Code + this.Separator +
                    entity.PurchaseOrderDetail?.Item?.Unit?.Name + this.Separator +
                    userH?.Code + this.Separator +
                    userH?.Name + this.Separator +
                    userC?.Code + this.Separator +
                    userC?.Name + this.Separator +
                    entity?.CreateDate.ToString("yyyy/MM/dd HH:mm:ss") + this.Separator +
                    entity?.UpdateDate.ToString("yyyy/MM/dd HH:mm:ss") + this.Separator +
                    p + this.Separator +
                    entity.ToErpWarehouse?.Code + this.Separator +
                    entity.ToErpWarehouse?.Name + this.Separator +
                    entity.PoNo + this.Separator +
                    entity?.ItemManagerName + this.Separator +
                    productBatchLabel + this.Separator
                ;
            }
            // Holds only the base text when data is none of the five handled types.
            return value;
        }
    }
}
