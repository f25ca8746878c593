/*
 * Extends the bill printing base for VirtualWhAsn so print templates can show codes and names of
 * related records. GetPropertys appends extra field names for four printable types: header,
 * detail, disk and schedule. ConverterData appends the matching values to the base string, each
 * followed by Separator. The two methods line up by position, with 13 header fields, 15 detail
 * fields, 11 disk fields and 4 schedule fields. Adding, removing or reordering a field in one
 * method needs the same change in the other, or values shift onto the wrong names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using CYVIVO;
using CYVIVO.Core;
using CYVIVO.Core.Common;
using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.Common;
using CYVIVO.Common.Resources;
using CYVIVO.EventMessages;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.WMS;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Receipt;
using CYVIVO.Inventory;
using CYVIVO.ShipPlan;
using CYVIVO.Warehouses;
using CYVIVO.Common;
using CYVIVO.Core;
using CYVIVO.Core.Common;
using CYVIVO.MES.TaskManagement;
using CYVIVO.PO;
using CYVIVO.QMS;
using CYVIVO.Rbac;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.WMS;
using CYVIVO.WMS.Common;
using CYVIVO.MES;
using CYVIVO.CSM;
using CYVIVO.ShipPlan;
using CYVIVO.Common.Prints;
using System.Runtime.CompilerServices;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.Receipt;
using CYVIVO.Common.Prints;
using Newtonsoft.Json;


namespace  CYVIVO.WMS.Receipt
{
    
    ///<summary>
    ///虚仓入库打印
    ///</summary>
    [Serializable]
    [DisplayName("虚仓入库打印")]
    public class VirtualWhAsnPrintable : BillPrintable<VirtualWhAsn>
    {	


		

		
		/// <summary>
        /// 获取所有可打印属性名称
        /// </summary>
        /// <param name="type">打印类的类型</param>
        /// <returns>属性名称集合</returns>
        public override IEnumerable<string> GetPropertys(Type type=null)
        {
            // Extra names are appended after the base list, so the base fields keep their
            // positions. When type is null or matches none of the four checks, only the base names
            // come back.
            var list = base.GetPropertys(type).ToList();
            // These checks compare exact types, so a subclass of a listed type gets only the base
            // names. ConverterData tests with "is", which also matches subclasses.
            if (type == typeof(VirtualWhAsn))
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
            }
            // The Grouding spelling here pairs with GroudingStorageLocation in ConverterData.
            // Renaming either side changes the field name templates see.
            if (type == typeof(VirtualWhAsnDetail))
            {
                      list.Add("R_ItemCode");
                      list.Add("R_ItemName");
                      list.Add("R_ItemDesc");
                      list.Add("R_ItemSpecificationModel");
                      list.Add("R_ItemUnitCode");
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
            }
            // For AsnDisk, the two R_GroudingLoc names take their values from
            // GroundingStorageLocation.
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
            if (type == typeof(AsnSchedule))
            {
                      list.Add("R_WhDeliveryAddress");
                      list.Add("R_WhCompany");
                      list.Add("R_WhContact");
                      list.Add("R_WhContactNumber");
            }
            return list;
        }

        /// <summary>
        /// 转换为可切割的数据
        /// </summary>
        /// <param name="data">单据数据</param>
        /// <returns>切分改对象需要的值</returns>
        public override string ConverterData(object data)
        {
            // Values are appended to the base string in the same order the names were appended in
            // GetPropertys.
            var str = base.ConverterData(data);
            if (data is VirtualWhAsn)
            {
                var t = data as VirtualWhAsn;
                if (t != null)
                {
                       // Every value is followed by Separator even when the related record is
                       // missing. The null-conditional gives null, which concatenates as empty
                       // text, so positions hold. Example: with no Supplier, the segment is ""
                       // followed by Separator, and Customer still lands in its own slot.
                       str += t.Transaction?.Code + Separator
                              + t.Transaction?.Name + Separator 
                              + t.Warehouse?.Code + Separator
                              + t.Warehouse?.Name + Separator
                              + t.Supplier?.Code + Separator
                              + t.Supplier?.Name + Separator
                              + t.Customer?.Code + Separator
                              + t.Customer?.Name + Separator
                              + t.Enterprise?.Code + Separator
                              + t.Enterprise?.Name + Separator
                              ;
                      // R_TableName takes its value from the table name in Asn's repository
                      // metadata, read from RepositoryFactory on every call.
                      var tableMeta = RepositoryFactory.Find<Asn>().EntityMeta;
                      var text = tableMeta.TableMeta.TableName;
                     
                    // CreateBy and UpdateBy are concatenated as they are, which calls ToString on
                    // non-string values. These three values fill R_TableName, R_CreateBy and
                    // R_UpdateBy.
                    str += text + Separator
                         + t.CreateBy + Separator
                         + t.UpdateBy + Separator
                         ;
                }
            }
            if (data is VirtualWhAsnDetail)
            {
                var t = data as VirtualWhAsnDetail;
                if (t != null)
                {
                       // Fifteen values in the order of the detail names. The package unit comes
                       // from ItemPackageRuleDetail, not from ItemPackageRule.
                       str += t.Item?.Code + Separator
                              + t.Item?.Name + Separator 
                              + t.Item?.Description + Separator
                              + t.Item?.SpecificationModel + Separator
                              + t.Item?.Unit?.Code + Separator
                              + t.ItemPackageRule?.Code + Separator
                              + t.ItemPackageRule?.Name + Separator
                              + t.ItemPackageRuleDetail?.PackageUnit?.Code + Separator
                              + t.ItemPackageRuleDetail?.PackageUnit?.Name + Separator
                              + t.ReceiveStorageLocation?.Code + Separator
                              + t.ReceiveStorageLocation?.Name + Separator
                              + t.PlanStorageLocation?.Code + Separator
                              + t.PlanStorageLocation?.Name + Separator
                              + t.GroudingStorageLocation?.Code + Separator
                              + t.GroudingStorageLocation?.Name + Separator
                              ;
                }
            }
            if (data is AsnDisk)
            {
                var t = data as AsnDisk;
                if (t != null)
                {
                       // Eleven values for AsnDisk. The advise, plan and grounding storage
                       // locations fill the R_AdviseLoc, R_PlanLoc and R_GroudingLoc names.
                       str += t.Item?.Code + Separator
                              + t.Item?.Name + Separator 
                              + t.Item?.Description + Separator
                              + t.Item?.SpecificationModel + Separator
                              + t.Item?.Unit?.Code + Separator
                              + t.AdviseStorageLocation?.Code + Separator
                              + t.AdviseStorageLocation?.Name + Separator
                              + t.PlanStorageLocation?.Code + Separator
                              + t.PlanStorageLocation?.Name + Separator
                              + t.GroundingStorageLocation?.Code + Separator
                              + t.GroundingStorageLocation?.Name + Separator
                              ;
                }
            }
            if (data is AsnSchedule)
            {
                var t = data as AsnSchedule;
                if (t != null)
                {
                       // All four schedule values come from AddressType. Its FullAddress, Name,
                       // EmployeeName and Phone fill the delivery address, company, contact and
                       // contact number fields.
                       str += t.AddressType?.FullAddress + Separator
                              + t.AddressType?.Name + Separator 
                              + t.AddressType?.EmployeeName + Separator
                              + t.AddressType?.Phone + Separator
                              ;
                }
            }
            return str;

        }

        	
    }
}
