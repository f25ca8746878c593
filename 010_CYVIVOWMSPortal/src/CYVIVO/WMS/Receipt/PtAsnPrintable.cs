/*
 * Builds print data for portal ASN documents in two steps that must stay in step. GetPropertys
 * returns the column names a print template can use for a given entity type. ConverterData appends
 * one Separator-terminated value per extra column to the base row text, in exactly the order the
 * names were added. Header, delivery-detail, detail and disk rows each have their own block in
 * both methods. Related employees, the parent ASN, packing labels and table metadata are loaded on
 * demand while a row is converted.
 */
using CYVIVO.Common;
using CYVIVO.Common.Prints;
using CYVIVO.Common.Users;
using CYVIVO.Core.Items;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Resources.Employees;
using CYVIVO.WMS.Portal.Receipt;
using CYVIVO.WMS.Shipment;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Services;
using CYVIVO.WMS.Interfaces;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// ASN打印
    /// </summary>
    [Serializable]
    [DisplayName("ASN打印(门户)")]
    public class PtAsnPrintable : BillPrintable<PtAsn>
    {
        /// <summary>
        /// 获取属性
        /// </summary>
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            // Base names come first; every name added below must line up, one for one and in the
            // same position, with a value appended in ConverterData.
            var propertys = base.GetPropertys(type).ToList();
            // An exact type match is used here, so a subclass of PtAsn, or a null type, gets only
            // the base names. ConverterData uses "is" instead, which also matches subclasses.
            if (type == typeof(PtAsn))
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
                propertys.Add("R_CreateDate");
                propertys.Add("R_UpdateDate");
                propertys.Add("R_CreateByCode");
                propertys.Add("R_CreateByName");
                propertys.Add("R_UpdateByCode");
                propertys.Add("R_UpdateByName");
            }
            // Twenty names, matched in order by the twenty values the AsnDeliveryDetail branch of
            // ConverterData appends.
            if (type == typeof(PtAsnDeliveryDetail))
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
            }
            // Fifteen names, matched in order by the PtAsnDetail branch of ConverterData.
            if (type == typeof(PtAsnDetail))
            {
                propertys.Add("R_ItemCode");
                propertys.Add("R_ItemName");
                propertys.Add("R_ItemDesc");
                propertys.Add("R_ItemSpecificationModel");
                propertys.Add("R_ItemUnitCode");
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
            }
            // Eleven names, matched in order by the PtAsnDisk branch of ConverterData.
            if (type == typeof(PtAsnDisk))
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
            return propertys;
        }
        /// <summary>
        /// 转换数据
        /// </summary>
        /// <param name="data">对象</param>
        public override string ConverterData(object data)
        {
            // The type checks below are separate ifs rather than else-ifs. An object that passes
            // more than one check gets each matching block appended, in the order written.
            var goods = base.ConverterData(data);
            if (data is PtAsn)
            {
                var asn = data as PtAsn;
                if (asn != null)
                {
                    // Creator and updater are looked up by employee id. When both ids are equal,
                    // the creator is reused, which saves a second load.
                    var create = RF.GetById<Employee>(asn.CreateBy);
                    Employee update = new Employee();
                    if (asn.CreateBy == asn.UpdateBy)
                    {
                        update = create;
                    }
                    else
                    {
                        update = RF.GetById<Employee>(asn.UpdateBy);
                    }
                    // Each field is followed by Separator even when the value is null, because
                    // concatenating null gives an empty string. For example, with no warehouse
                    // this adds two empty fields, so the column count stays at 17 and later values
                    // keep their positions.
                    goods += asn.Transaction?.Code + Separator + asn.Transaction?.Name + Separator;
                    goods += asn.Warehouse?.Code + Separator + asn.Warehouse?.Name + Separator;
                    goods += asn.Supplier?.Code + Separator + asn.Supplier?.Name + Separator;
                    goods += asn.Customer?.Code + Separator + asn.Customer?.Name + Separator;
                    goods += asn.Enterprise?.Code + Separator + asn.Enterprise?.Name + Separator;

                    // The table name comes from the PtAsn repository's metadata, so every header
                    // row carries the same value.
                    var entityMeta = RepositoryFactory.Find<PtAsn>().EntityMeta;
                    var TableName = entityMeta.TableMeta.TableName;
                    goods += TableName + Separator;
                    // In .NET the "/" and ":" in this custom format are the current culture's date
                    // and time separators. A row such as 2024/03/05 14:07:09 may therefore print
                    // with different separators under another culture.
                    goods += asn.CreateDate.ToString("yyyy/MM/dd HH:mm:ss") + Separator;
                    goods += asn.UpdateDate.ToString("yyyy/MM/dd HH:mm:ss") + Separator;
                    // Code and name are read through "?.", so a missing employee record yields two
                    // empty fields instead of stopping the row.
                    goods += create?.Code + Separator + create?.Name + Separator;
                    goods += update?.Code + Separator + update?.Name + Separator;
                }
            }
            // This branch tests the base AsnDeliveryDetail type, so it runs for any
            // delivery-detail object, not only the portal type listed in GetPropertys.
            if (data is AsnDeliveryDetail)
            {
                var asnDeli = data as AsnDeliveryDetail;
                if (asnDeli != null)
                {
                    // The parent ASN is loaded only to get its No. That number, together with the
                    // item id, identifies the packing label.
                    var asn = RF.GetById<Asn>(asnDeli.AsnId);
                    var packingLabel = Service.Resolve<PackingLabelController>().GetLabel(asn.No, asnDeli.ItemId);
                    // The product batch stays an empty string when no packing label exists, so its
                    // column is still emitted.
                    var productBatch = string.Empty;
                    if (packingLabel != null)
                    {
                        productBatch = packingLabel.ProductBatch;
                    }
                    var createEmp = RF.GetById<Employee>(asnDeli.CreateBy);
                    Employee updateEmp = new Employee();
                    // Same shortcut as in the header: when creator and updater share an id, the
                    // loaded creator is reused.
                    if (asnDeli.CreateBy == asnDeli.UpdateBy)
                    {
                        updateEmp = createEmp;
                    }
                    else
                    {
                        updateEmp = RF.GetById<Employee>(asnDeli.UpdateBy);
                    }
                    goods += asnDeli.Item?.Code + Separator;
                    goods += asnDeli.Item?.Name + Separator;
                    goods += asnDeli.Item?.Description + Separator;
                    goods += asnDeli.Item?.SpecificationModel + Separator;
                    goods += asnDeli.Item?.Unit?.Code + Separator;
                    goods += asnDeli.Item?.Unit?.Name + Separator;
                    goods += asnDeli.ItemPackageRule?.Code + Separator;
                    goods += asnDeli.ItemPackageRule?.Name + Separator;
                    // The package-unit columns (Deli_PackageUnitCode and Deli_PackageUnitName) are
                    // filled from the unit of the item on the linked purchase-order detail, not
                    // from the package rule.
                    goods += asnDeli.PurchaseOrderDetail?.Item?.Unit?.Code + Separator;
                    goods += asnDeli.PurchaseOrderDetail?.Item?.Unit?.Name + Separator;
                    goods += createEmp?.Code + Separator;
                    goods += createEmp?.Name + Separator;
                    goods += updateEmp?.Code + Separator;
                    goods += updateEmp?.Name + Separator;
                    // Create and update dates use the same format as the header dates.
                    goods += asnDeli?.CreateDate.ToString("yyyy/MM/dd HH:mm:ss") + Separator;
                    goods += asnDeli?.UpdateDate.ToString("yyyy/MM/dd HH:mm:ss") + Separator;
                    goods += productBatch + Separator;
                    goods += asnDeli?.ToErpWarehouse?.Code + Separator;
                    goods += asnDeli?.ToErpWarehouse?.Name + Separator;
                    // PoNo is the last of the twenty delivery-detail values, matching the final
                    // name added in GetPropertys.
                    goods += asnDeli.PoNo + Separator;
                }
            }
            if (data is PtAsnDetail)
            {
                var asnD = data as PtAsnDetail;
                if (asnD != null)
                {
                    goods += asnD.Item?.Code + Separator;
                    goods += asnD.Item?.Name + Separator;
                    goods += asnD.Item?.Description + Separator;
                    goods += asnD.Item?.SpecificationModel + Separator;

                    // Only the unit code is emitted for detail rows; there is no unit-name column
                    // here, unlike delivery-detail rows.
                    goods += asnD.Item?.Unit?.Code + Separator;
                    goods += asnD.ItemPackageRule?.Code + Separator;
                    goods += asnD.ItemPackageRule?.Name + Separator;
                    // The package-unit values come from the package rule detail's PackageUnit.
                    // They are empty when either of them is missing.
                    goods += asnD.ItemPackageRuleDetail?.PackageUnit?.Code + Separator;
                    goods += asnD.ItemPackageRuleDetail?.PackageUnit?.Name + Separator;

                    // Location pairs follow the order receive, plan, then grounding, matching the
                    // R_ReceiveLoc, R_PlanLoc and R_GroudingLoc names.
                    goods += asnD.ReceiveStorageLocation?.Code + Separator;
                    goods += asnD.ReceiveStorageLocation?.Name + Separator;
                    goods += asnD.PlanStorageLocation?.Code + Separator;
                    goods += asnD.PlanStorageLocation?.Name + Separator;
                    goods += asnD.GroudingStorageLocation?.Code + Separator;
                    goods += asnD.GroudingStorageLocation?.Name + Separator;
                }
            }
            if (data is PtAsnDisk)
            {
                var asnD = data as PtAsnDisk;
                if (asnD != null)
                {
                    goods += asnD.Item?.Code + Separator;
                    goods += asnD.Item?.Name + Separator;
                    goods += asnD.Item?.Description + Separator;
                    goods += asnD.Item?.SpecificationModel + Separator;
                    goods += asnD.Item?.Unit?.Code + Separator;
                    // Disk rows emit advise, plan and grounding location pairs, in the order the
                    // R_AdviseLoc, R_PlanLoc and R_GroudingLoc names were added.
                    goods += asnD.AdviseStorageLocation?.Code + Separator;
                    goods += asnD.AdviseStorageLocation?.Name + Separator;
                    goods += asnD.PlanStorageLocation?.Code + Separator;
                    goods += asnD.PlanStorageLocation?.Name + Separator;
                    goods += asnD.GroundingStorageLocation?.Code + Separator;
                    goods += asnD.GroundingStorageLocation?.Name + Separator;
                }
            }
            // The result is the base text followed by every matched block. Each appended value
            // ends with Separator, so the string ends with a trailing Separator.
            return goods;
        }

    }
}
