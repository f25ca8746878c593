using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.CSM.Customers;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Resources.Employees;

namespace CYVIVO.WMS.Receipt
{
    [Serializable]
    [DisplayName("ASN打印")]
    public class AsnPrintable : BillPrintable<Asn>
    {
        /// <summary>
        /// Field names for each printable type; their order must match the values ConverterData
        /// appends for that same type, or print fields will shift onto the wrong values.
        /// </summary>
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            // Base fields come first, matching ConverterData which also starts from the base
            // result.
            var propertys = base.GetPropertys(type).ToList();
            if (type == typeof(Asn))
            {
                propertys.Add("R_TransactionCode");
                propertys.Add("R_TransactionName");
                propertys.Add("R_WarehouseCode");
                propertys.Add("R_WarehouseName");
                
                propertys.Add("R_SupplierCode");
                propertys.Add("R_SupplierName");
                
                propertys.Add("R_CustomerCode");
                propertys.Add("R_CustomerName");
                propertys.Add("R_EnterpriseCode");
                propertys.Add("R_EnterpriseName");
                
                propertys.Add("R_TableName");
                propertys.Add("R_CreateBy");
                propertys.Add("R_UpdateBy");
                propertys.Add("R_CreateByCode");
                propertys.Add("R_CreateByName");
                propertys.Add("R_UpdateByCode");
                propertys.Add("R_UpdateByName");
                propertys.Add("R_CreateDate");
                propertys.Add("R_UpdateDate");
                propertys.Add("R_ErpWorkOrderNo");
                propertys.Add("R_No");
                propertys.Add("R_ErpWorkOrderLineNo");
                propertys.Add("R_OemSituation");
            }

            // The last value ConverterData appends for a detail has no trailing separator, unlike
            // the header, so the two lists end differently.
            if (type == typeof(AsnDetail))
            {
                propertys.Add("R_ItemCode");
                propertys.Add("R_ItemName");
                propertys.Add("R_ItemDesc");
                propertys.Add("R_ItemSpecificationModel");
                propertys.Add("R_ItemUnitCode");
                propertys.Add("R_ItemUnitName");
                propertys.Add("R_PackageRuleCode");
                propertys.Add("R_PackageRuleName");

                propertys.Add("R_PackageUnitCode");
                propertys.Add("R_PackageUnitName");
                propertys.Add("R_ReceiveLocCode");
                propertys.Add("R_ReceiveLocName");
                propertys.Add("R_PlanLocCode");
                propertys.Add("R_PlanLocName");
                propertys.Add("R_GroudingLocCode");
                propertys.Add("R_GroudingLocName");
                propertys.Add("R_PoNo");
                propertys.Add("R_PoLineNo");
                propertys.Add("R_PoItemUnitCode");
                propertys.Add("R_PoItemUnitName");

                propertys.Add("R_CreateByCode");
                propertys.Add("R_CreateByName");
                propertys.Add("R_UpdateByCode");
                propertys.Add("R_UpdateByName");
                propertys.Add("R_InspResultDisplay");
                propertys.Add("R_CreateDate");
                propertys.Add("R_UpdateDate");
                propertys.Add("R_ItemManagerName");
                propertys.Add("R_OemSituation");
            }                

            // No values for discs or schedules are added in ConverterData, so these names rely on
            // the base converter to fill them.
            if (type == typeof(AsnDisk))
            {
                propertys.Add("R_ItemCode");
                propertys.Add("R_ItemName");
                propertys.Add("R_ItemDesc");
                propertys.Add("R_SpecificationModel");
                propertys.Add("R_UnitCode");
                
                propertys.Add("R_AdviseLocCode");
                propertys.Add("R_AdviseLocName");
                propertys.Add("R_PlanLocCode");
                propertys.Add("R_PlanLocName");
                propertys.Add("R_GroudingLocCode");
                propertys.Add("R_GroudingLocName");
            }

            if (type == typeof(AsnSchedule))
            {
                propertys.Add("R_WhDeliveryAddress");
                propertys.Add("R_WhCompany");
                propertys.Add("R_WhContact");
                propertys.Add("R_WhContactNumber");
            }
            
            // These names are prefixed Deli_ instead of R_; templates must use the names exactly
            // as listed, spelling included.
            if (type == typeof(AsnDeliveryDetail))
            {
                propertys.Add("Deli_ItemCode");
                propertys.Add("Deli_ItemName");
                propertys.Add("Deli_ItemDescription");
                propertys.Add("Deli_ItemSpecificationModel");
                propertys.Add("Deli_ItemUnitCode");
                propertys.Add("Deli_ItemUnitName");
                propertys.Add("Deli_PackageRuleCode");
                propertys.Add("Deli_PackageRuleName");
                propertys.Add("Deli_PackageUnitCode");
                propertys.Add("Deli_PackageUnitName");
                
                propertys.Add("Deli_CreateByCode");
                propertys.Add("Deli_CreatyByName");
                propertys.Add("Deli_UpdateByCode");
                propertys.Add("Deli_UpdateByName");
                propertys.Add("Deli_CreatyDate");
                propertys.Add("Deli_UpdateDate");
                propertys.Add("Deli_ProductBatch");
                propertys.Add("Deli_ErpWarehouseCode");
                propertys.Add("Deli_ErpWarehouseName");
                propertys.Add("Deli_PoNo");
                propertys.Add("Deli_ItemManagerName");
            }
            
            
            return propertys;
        }

        /// <summary>
        /// Appends one separator-joined value per field listed in GetPropertys, in the same order,
        /// after the base values.
        /// </summary>
        public override string ConverterData(object data)
        {
            var reslut = base.ConverterData(data);
            if (data is Asn)
            {
                var asn = data as Asn;
                if (asn!=null)
                {
                    // The updater is looked up only when it differs from the creator; otherwise
                    // the creator record is reused, saving one lookup.
                    var createEmp = asn.CreateBy.GetById<Employee>();
                    CYVIVO.Resources.Employees.Employee updateEmp = new Employee();
                    if (asn.CreateBy != asn.UpdateBy)
                        updateEmp = asn.UpdateBy.GetById<Employee>();
                    else
                        updateEmp = createEmp;
                    // Missing references print as empty values because of the null checks, so each
                    // position still gets its separator and the columns stay aligned.
                    reslut = $"{reslut}{asn.Transaction?.Code}{Separator}{asn.Transaction?.Name}{Separator}{asn.Warehouse?.Code}{Separator}{asn.Warehouse?.Name}{Separator}{asn.Supplier?.Code}{Separator}{asn.Supplier?.Name}{Separator}{asn.Customer?.Code}{Separator}{asn.Customer?.Name}{Separator}{asn.Enterprise?.Code}{Separator}{asn.Enterprise?.Name}{Separator}";
                    
                    // The table name comes from the entity metadata, so it follows the table
                    // mapping instead of a fixed string.
                    var entityMeta = RepositoryFactory.Find<Asn>().EntityMeta;
                    var tableName = entityMeta.TableMeta.TableName;

                    // Dates use yyyy/MM/dd HH:mm:ss, for example 2024/03/05 14:07:09. OEM prints
                    // as 是 only when the customer flag is true, otherwise 否.
                    reslut = $"{reslut}{tableName}{Separator}{asn.CreateBy.ToString()}{Separator}{asn.UpdateBy.ToString()}{Separator}{createEmp?.Code}{Separator}{createEmp?.Name}{Separator}{updateEmp?.Code}{Separator}{updateEmp?.Name}{Separator}{asn?.CreateDate.ToString("yyyy/MM/dd HH:mm:ss")}{Separator}{asn?.UpdateDate.ToString("yyyy/MM/dd HH:mm:ss")}{Separator}{asn?.WorkOrder?.ErpWorkOrderNo}{Separator}{asn?.WorkOrder?.No}{Separator}{asn?.WorkOrder?.ErpWorkOrderLineNo}{Separator}{((asn?.Customer?.OemSituation == true)?"是":"否")}{Separator}";
                }
            }
            if (data is AsnDetail)
            {
                var ad = data as AsnDetail;
                if (ad != null)
                {
                    CYVIVO.Resources.Employees.Employee ckeEmp = ad.CreateBy.GetById<Employee>();
                    CYVIVO.Resources.Employees.Employee updateEmp = new Employee();
                    if (ad.CreateBy != ad.UpdateBy)
                        updateEmp = ad.UpdateBy.GetById<Employee>();
                    else
                        updateEmp = ckeEmp;
                    
                    // Stays empty when FKH is empty; when it is set, the customer is found by that
                    // name, and 否 is printed if none is found.
                    string isOem = "";
                    if (ad.FKH.IsNotEmpty())
                    {
                        var customer = AppRuntime.Service.Resolve<CustomerController>().GetByName(ad.FKH);
                        isOem = (customer?.OemSituation == true) ? "是" : "否";
                    }
                    
                    reslut = $"{reslut}{ad.Item?.Code}{Separator}{ad.Item?.Name}{Separator}{ad.Item?.Description}{Separator}{ad.Item?.SpecificationModel}{Separator}{ad.Item?.Unit?.Code}{Separator}{ad.Item?.Unit?.Name}{Separator}{ad.ItemPackageRule?.Code}{Separator}{ad.ItemPackageRule?.Name}{Separator}{ad.ItemPackageRuleDetail?.PackageUnit?.Code}{Separator}{ad.ItemPackageRuleDetail?.PackageUnit?.Name}{Separator}{ad.ReceiveStorageLocation?.Code}{Separator}{ad.ReceiveStorageLocation?.Name}{Separator}{ad.PlanStorageLocation?.Code}{Separator}{ad.PlanStorageLocation?.Name}{Separator}{ad.GroudingStorageLocation?.Code}{Separator}{ad.GroudingStorageLocation?.Name}{Separator}{ad.PurchaseOrder?.No}{Separator}{ad.PurchaseOrderDetail?.LineNo}{Separator}{ad.PurchaseOrderDetail?.Item?.Unit?.Code}{Separator}{ad.PurchaseOrderDetail?.Item?.Unit?.Name}{Separator}{ckeEmp?.Code}{Separator}{ckeEmp?.Name}{Separator}{updateEmp?.Code}{Separator}{updateEmp?.Name}{Separator}{ad.InspectionResult?.ToLabel()}{Separator}{ad?.CreateDate.ToString("yyyy/MM/dd HH:mm:ss")}{Separator}{ad?.UpdateDate.ToString("yyyy/MM/dd HH:mm:ss")}{Separator}{ad?.ItemManagerName}{Separator}{isOem}";
                }
            }
            if (data is AsnDeliveryDetail)
            {
                var ad = data as AsnDeliveryDetail;
               if (ad != null)
                {
                    // The notice number and item id find the packing label; with no label the
                    // product batch prints empty.
                    Asn asn = ad.AsnId.GetById<Asn>();
                    PackingLabel lablel = AppRuntime.Service.Resolve<PackingLabelController>().GetLabel(asn.No, ad.ItemId);
                    string productBatch = string.Empty;
                    if (lablel != null) {
                        productBatch = lablel.ProductBatch;
                    }
                    CYVIVO.Resources.Employees.Employee ckeEmp = ad.CreateBy.GetById<Employee>();
                    CYVIVO.Resources.Employees.Employee updateEmp = new Employee();
                    if (ad.CreateBy != ad.UpdateBy)
                        updateEmp = ad.UpdateBy.GetById<Employee>();
                    else
                        updateEmp = ckeEmp;
                    reslut = $"{reslut}{ad.Item?.Code}{Separator}{ad.Item?.Name}{Separator}{ad.Item?.Description}{Separator}{ad.Item?.SpecificationModel}{Separator}{ad.Item?.Unit?.Code}{Separator}{ad.Item?.Unit?.Name}{Separator}{ad.ItemPackageRule?.Code}{Separator}{ad.ItemPackageRule?.Name}{Separator}{ad.PurchaseOrderDetail?.Item?.Unit?.Code}{Separator}{ad.PurchaseOrderDetail?.Item?.Unit?.Name}{Separator}{ckeEmp?.Code}{Separator}{ckeEmp?.Name}{Separator}{updateEmp?.Code}{Separator}{updateEmp?.Name}{Separator}{ad?.CreateDate.ToString("yyyy/MM/dd HH:mm:ss")}{Separator}{ad?.UpdateDate.ToString("yyyy/MM/dd HH:mm:ss")}{Separator}{productBatch}{Separator}{ad.ToErpWarehouse?.Code}{Separator}{ad.ToErpWarehouse?.Name}{Separator}{ad.PoNo}{Separator}{ad?.ItemManagerName}";
                }
            }
            
            return reslut;
        }
    }
}
