/*
 * ASN helpers for ERP exchange: building audit parameters from an ASN, fetching an ERP bill number
 * and storing it on the ASN, clearing that number, sending a delete request for synced ERP bills,
 * and checking whether an item is serial-number managed. The ERP calls all go through the resolved
 * IErpUpload service. The two ErpNo writers update the ASN row directly by Id inside a WMS
 * transaction scope and never modify the Asn object passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO;
using CYVIVO.Common;
using CYVIVO.WMS;
using CYVIVO.WMS.Common;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.Services;
using CYVIVO.PO;
using CYVIVO.Domain;
using System.Linq.Expressions;
using CYVIVO.Domain.Validation;
using System.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Util;
using CYVIVO.QMS.Common;
using CYVIVO.Warehouses;
using CYVIVO.Inventory;
using CYVIVO.Packages;
using CYVIVO.MES;
using CYVIVO.MES.TaskManagement;
using CYVIVO.Core.Common;
using CYVIVO.LES;
using CYVIVO.Core.Common.Service;
using CYVIVO.WMS.Receipt.Receipt.Service;
using CYVIVO.WMS.Receipt.Receipt.Service.UploadErp;
using CYVIVO.ERPInterface.K3.Common.KindeeTrancefer;
using CYVIVO.ERPInterface.Request.KindeeTrancefer;
using CYVIVO.WMS.Inspections;
using CYVIVO.Core;
using System.Collections.Concurrent;
using CYVIVO.Data;
using Microsoft.Extensions.Configuration;
using CYVIVO.WMS.Receipt.Receipt.Data;
using CYVIVO.RBAC;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Diagnostics.Contracts;
using CYVIVO.WMS.Shipment;
using Newtonsoft.Json.Serialization;

namespace CYVIVO.WMS.Receipt.Receipt.Service
{
    public  partial class AsnServiceUploadController:DomainController
    {




        /// <summary>
        /// 创建审核参数
        /// </summary>
        /// <param name="asn"></param>
        /// <returns></returns>
        public virtual AuditParam CreateAuditParam(Asn asn, bool? isUserModelInit = null)
        {
            // The audit targets the ASN's SourceKey rather than its Id, and CreateOrgId is fixed
            // at 0.
            var param = new AuditParam() { CreateOrgId = 0, Ids = asn.SourceKey };
            // When no flag is passed, IsUserModelInit keeps whatever default AuditParam gives it.
            if (isUserModelInit.HasValue)
            {
                param.IsUserModelInit = isUserModelInit.Value;
            }
            return param;
        }

        /// <summary>
        /// 设置ASN的ERP编码
        /// </summary>
        /// <param name="asn">ASN单据</param>
        /// <param name="erpCode">ERP编码</param>
        /// <param name="tableName">ERP表名</param>
        public virtual void SetAsnErpNo(Asn asn, string erpCode, string tableName)
        {

            var upload = Resolve<IErpUpload>();
            // Looks the bill up by ERP table name and code; an unsuccessful result leaves ErpNo
            // untouched.
            var result = upload.GetReceiveBillRes<ErpNoParam>(tableName, erpCode, new ErpNoParam());
            if (result.IsSuccess)
            {
                var errNo = result.Result as List<ErpNoParam>;
                using (var tran = DbAccesserFactory.TransactionScope(SchemeCode.WMS))
                {
                    // Only the first returned row's FBillNo is written, as a column update keyed
                    // on asn.Id, so asn.ErpNo in memory is not refreshed by this call.
                    DB.Update<Asn>().Set(TempN => TempN.ErpNo, errNo.First().FBillNo).Where(TempN => TempN.Id == asn.Id).Execute();
                    tran.Complete();
                }
            }
        }

        /// <summary>
        /// 删除ASN的ERP编码
        /// </summary>
        /// <param name="asn"></param>
        public virtual void SetEmptyAsnErpNo(Asn asn)
        {
            using (var tran = DbAccesserFactory.TransactionScope(SchemeCode.WMS))
            {
                // Stores an empty string rather than null, keyed on asn.Id, again without touching
                // the in-memory asn.
                DB.Update<Asn>().Set(TempN => TempN.ErpNo, string.Empty).Where(TempN => TempN.Id == asn.Id).Execute();
                tran.Complete();
            }
        }

        /// <summary>
        /// 从K3删除同步后的ERP单据
        /// </summary>
        /// <param name="fromId"></param>
        /// <param name="ids"></param>
        public virtual void DeleteErpBill(string fromId, string ids)
        {
            var param = new DeleteParam()
            {
                Ids = string.Join( ",",ids)
            };
            // The ids go both into the DeleteParam and into the upload log record under the label
            // ERP单据删除.
            var logModel = new UploadLog("ERP单据删除", fromId, "", 0, ids);
            var upload = Resolve<IErpUpload>();
            // The form id, code 11, the log record and the parameter are passed on as they are;
            // nothing is returned or checked here.
            upload.ErpUpload(fromId, 11, logModel, param);
        }


        /// <summary>
        /// 检查物料是否启用SN
        /// </summary>
        public virtual bool CheckItemIsSnManage(double itemId)
        {
            // Counts stock-data rows for the item flagged IsSnManage, so one or more matches gives
            // true and an item with no such rows, e.g. count 0, is treated as not SN-managed.
            int count = Query<ItemStockData>().Where(p => p.ItemId == itemId && p.IsSnManage == true).Count();
            return count > 0;

        }
    }
}
