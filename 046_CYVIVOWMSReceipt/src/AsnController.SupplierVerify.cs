/*
 * Checks whether a supplier's inspection-report requirement is met for an ASN delivery line, and
 * sends requirement-linked ASNs to the product storage service. VerifySupplier reads the supplier
 * requirement and the ASN documents, and throws a validation error so the caller stops.
 * ProcessAsnSchedule builds a remote ASN list and hands it off in one call.
 */
using Newtonsoft.Json;
using CYVIVO.CSM.Customers;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.MES.ProductStorage;
using CYVIVO.Commom.Entities;
using CYVIVO.Core.Enums;
using CYVIVO.EventMessages.Receipt;
using CYVIVO.EventMessages.WMS.Receipt;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Transactions;
using CYVIVO.MES;
using CYVIVO.MES.TaskManagement;
using CYVIVO.Packages;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Rbac;
using CYVIVO.ShipPlan;
using CYVIVO.Utils;
using CYVIVO.Warehouses;
using CYVIVO.WMS;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt.Receipt.Service;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using CYVIVO.Equipments;
using CYVIVO.LES;
using CYVIVO.Data.Transaction;
using CYVIVO.Data;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnController : DomainController, IAsnService
    {
        /// <summary>
        /// 验证供应商报告
        /// 接收单打印标签数据前验证供应商是否需要上传报告
        /// 需额外 供应商报告上传操作 事务完整性 请原始供应商推荐在实现方法是捕获异常
        /// </summary>
        /// <param name="asn"></param>
        /// <param name="asnDeliveryDetailId"></param>
        public virtual void VerifySupplier(Asn asn, double asnDeliveryDetailId)
        { 
            // Only the first matching requirement row is used; if the supplier has no row, no
            // check is made.
            var supplier = this.Query<SupplierRequire>().Where(p => p.SupplierId == asn.SupplierId).FirstOrDefault();
            var OrderTypes = new List<string> { "CGDD01_SYS", "CGDD02_SYS"  };
            // All three conditions must hold: the nullable flag is set and true, and the
            // transaction code is one of the two listed codes. Any other transaction passes
            // without a document.
            if (supplier != null && supplier.InspectionReport.HasValue && supplier.InspectionReport.Value && OrderTypes.Contains(asn.Transaction.Code))//采购来料单
            {
                // The document must match both the ASN and this delivery detail, so a document
                // stored for another detail line of the same ASN does not count.
                var asnDocument = this.Query<AsnDocument>().Where(p => p.AsnId == asn.Id && p.AsnDeliveryDetailId == asnDeliveryDetailId).FirstOrDefault();
                if (asnDocument == null)
                {
                    throw new ValidationException("供应商启用了上传报告，不上传不允许打标签");
                }
            }
        }


        /// <summary> 
        /// 当存在生产计划时，反馈MES收货ASN(工单收货/返修收货) 
        ///  
        /// 根据传入的数据，过程如下： 
        /// 1.获取传入的ASN 
        /// 遍历,组装到RemoteAsnNo 
        /// 2.调用 反馈MES收货ASN 
        /// </summary> 
        private void ProcessAsnSchedule(List<Asn> asnList)
        {
            // ASNs with a null RequireId are dropped before the cast to double; for example, three
            // ASNs where one has no RequireId give two entries.
            var asnNoList = asnList
            .Where(p => p.RequireId != null)
            .Select(p => new RemoteAsn
            {
                AsnNo = p.No,
                RequireId = (double)p.RequireId
            }).ToList();

            RemoteAsnNo remoteAsnNoList = new RemoteAsnNo();
            remoteAsnNoList.AsnNoList = new List<RemoteAsn>();
            remoteAsnNoList.AsnNoList.AddRange(asnNoList);
            // The whole list is sent in one call, even when no ASN had a RequireId and the list is
            // empty.
            AppRuntime.Service.Resolve<IProductStorage>().UpdateFromWMSAsn(remoteAsnNoList);//回传
        }
    }
}
