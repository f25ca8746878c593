/*
 * Turns a shipping order of the direct transfer kind into ERP request bodies and sends them
 * through the resolved IErpUpload service under the "STK_TransferDirect" form id.
 * CreateDirectUploadErp runs the main path: CreateErpDirect reloads the order, groups its
 * assignments and serial numbers, and builds the create payload with CreateDirectUpLoadParam. It
 * then submits and audits by bill number, and stores the ERP id on the order after a successful
 * audit. EditDirectUpLoadParam builds the matching edit payload keyed by existing ERP entry ids,
 * and SOTransferApplyAudit sends an audit request for an order that already has an ERP key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Core;
using CYVIVO.Core.InvOrgExt;
using CYVIVO.Packages;
using CYVIVO.Inventory;
using CYVIVO.Warehouses;
using CYVIVO.Items;
using CYVIVO.MES;
using CYVIVO.Rbac;
using CYVIVO.PO;
using CYVIVO.LES;
using CYVIVO.ShipPlan;
using static CYVIVO.Services.ServiceBase;
using CYVIVO.WMS.Common;
using System.IO;
using System.IO.Compression;
using Microsoft.Extensions.Configuration;
using System.Web;
using Microsoft.Extensions.FileProviders;
using CYVIVO.Common;
using Newtonsoft.Json;
using CYVIVO.Resources;
using CYVIVO.CSM;
using CYVIVO.Oauth2Request;
using Microsoft.Extensions.Options;
using CYVIVO.LogEvent;
using IdentityModel.Client;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.DataSync;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderUploadController : DomainController
    {
        /// <summary>
        /// 调拨单推送第三方系統
        /// </summary>
        /// <param name="id">单据ID</param>
        public virtual void SOTransferApplyAudit(double id, string erpKey)
        {
            string fFormId = "STK_TransferDirect";
            string name = "直接调拨单审核";
            // Only the order's No and Id go into the log; the ERP document is identified by erpKey
            // through SubmitParam.Ids rather than by bill number.
            var model = RF.GetById<ShippingOrder>(id);
            SubmitParam submitparam = new SubmitParam() { Ids = erpKey };
            UploadLog log = new UploadLog(name, fFormId, model.No, model.Id, erpKey);
            var loadresult = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(fFormId, (int)ErpUploadState.ApplyAudit, log, submitparam);
        }
        /// <summary>
        /// 编辑直接调拨单SAP上传參數体
        /// </summary>
        /// <param name="so">直接调拨单实体</param>
        /// <param name="assignList">分配数据</param>
        /// <param name="erpKey">erpkey</param>
        /// <param name="snDic">sn绑定数据</param>
        /// <returns>SAP上传参数体</returns>
        [EditConfigService]
        public virtual UpLoadParam<EditDirectParam> EditDirectUpLoadParam(ShippingOrder so, List<ShippingOrderAssign> assignList, string erpKey, Dictionary<string, List<ShippingOrderSn>> snDic)
        {
            EditDirectParam editDirectParam = new EditDirectParam();
            List<EditDirectDetail> editDirectDetails = new List<EditDirectDetail>();
            editDirectParam.FID = erpKey; ;
            // Each assignment becomes one ERP entry, addressed by the assignment's own ErpKey as
            // FEntryID. Unlike the create path, the lot number is set whether or not the item is
            // batch-managed.
            foreach (var assign in assignList)
            {
                var editDirectDetail = new EditDirectDetail()
                {
                    FEntryID = assign.ErpKey,
                    FMaterialId = new Number() { FNumber = assign.Item.Code },
                    FSrcStockId = new Number() { FNumber = assign.PickingStorageLocation?.ErpWarehouse?.Code }, //发货仓Code
                    FDestStockId = new Number() { FNumber = assign.ShippingOrderDetail?.ToErpWarehouse?.Code }, //收货仓Code
                    FQty = (decimal)assign.ShippingQty.Value,
                    FLot = new Number() { FNumber = assign.PickingLot?.LotAtt04 },
                    FBomId = string.IsNullOrEmpty(assign.LotAtt08) ? null : new Number() { FNumber = assign.LotAtt08 },
                };

                // The first ItemStockData row for the item decides whether production and expiry
                // dates are sent. With no row, or no ShelfLife, both dates stay unset.
                var ii = Query<ItemStockData>().Where(p => p.ItemId == assign.ItemId).FirstOrDefault();
                var datetime = DateTime.Now;
                var expirationDate = datetime.AddDays(365);
                if (ii != null && ii.ShelfLife != null)
                {
                    // The production date is the current time, and the expiry is computed from it
                    // by ComputeEndDate, so each call stamps new dates.
                    expirationDate = AppRuntime.Service.Resolve<ItemExtController>().ComputeEndDate(ii, datetime);
                    editDirectDetail.FProduceDate = datetime.ToString();
                    editDirectDetail.FExpiryDate = expirationDate.ToString();
                }
                List<BaseSerialSubEntity> subList = new List<BaseSerialSubEntity>();
                // Serial numbers are attached only when the item is SN-managed and snDic has an
                // entry for this assignment. Otherwise the entry gets an empty list, not null.
                if (CheckItemIsSnManage(assign.ItemId) && snDic.TryGetValue(assign.AssignId, out var snList))
                {
                    foreach (ShippingOrderSn sn in snList)
                    {
                        BaseSerialSubEntity baseSerialSubEntity = new BaseSerialSubEntity()
                        {
                            FSerialNo = sn.SN
                        };
                        subList.Add(baseSerialSubEntity);
                    }
                }
                editDirectDetail.FSerialSubEntity = subList;
                editDirectDetails.Add(editDirectDetail);
            }
            editDirectParam.FBillEntry = editDirectDetails;
            var editDirectParams = new UpLoadParam<EditDirectParam>(editDirectParam);
            return editDirectParams;

        }

        /// <summary>
        /// 直接调拨单上传Erp
        /// </summary>
        [DbTransaction]
        public virtual void CreateDirectUploadErp(ShippingOrder so, double? ErpBatchId)
        {
            // The WMS transaction wraps all three ERP calls and the ERP number update. Complete is
            // reached whenever no exception escapes, even if a step reports failure, so local
            // changes made so far are kept.
            using var tran = CYVIVO.Data.DbAccesserFactory.TransactionScope("WMS");
            var erpResult = CreateErpDirect(so);
            var editsoerpResult = JsonConvert.DeserializeObject<ErpResult>(erpResult.ResponseStr);
            // Each step runs only after the previous ERP response reports IsSuccess: create, then
            // submit by bill number, then audit by bill number. A failure stops the chain quietly.
            if (editsoerpResult.Result.ResponseStatus.IsSuccess) //创建直接调拨单到sap
            {
                SubmitParam submitParam = new SubmitParam() { Numbers = new List<string>() { so.No } };
                var submitErpResult = SubmitDirectAllocate(so, submitParam, ErpBatchId);
                var submitsoerpResult = JsonConvert.DeserializeObject<ErpResult>(submitErpResult.ResponseStr);
                if (submitsoerpResult.Result.ResponseStatus.IsSuccess)//sap提交直接调拨单
                {
                    AuditParam auditParam = new AuditParam() { Numbers = new List<string>() { so.No } };
                    // The log key joins every detail id of the order, not only the Delivery-state
                    // ones sent at creation. For example, details 3 and 7 give "3,7".
                    var ids = string.Join<Double>(",", so.ShippingOrderDetailList.Select(TempN => TempN.Id));
                    var auditErpResult = SoUploadErpAudit("直接调拨单审核", "STK_TransferDirect", so.No, so.Id, ids, auditParam, ErpBatchId);
                    var auditsoerpResult = JsonConvert.DeserializeObject<ErpResult>(auditErpResult.ResponseStr);
                    if (auditsoerpResult.Result.ResponseStatus.IsSuccess)//sap审核直接调拨单
                    {
                        // The ERP document id is taken from the first success entity of the audit
                        // response and saved against the order under the transfer form id.
                        SetShippingOrderErpNo(so, auditsoerpResult.Result.ResponseStatus.SuccessEntitys[0].Id, "STK_TransferDirect");
                    }
                }
            }
            tran.Complete();
        }

        /// <summary>
        /// 创建直接调拨单SAP上传
        /// </summary>
        private ErpUpLoadResult CreateErpDirect(ShippingOrder so)
        {
            var fFormId = "STK_TransferDirect";
            // The order is reloaded by Id so the detail and assignment lists come fresh from
            // storage rather than from the caller's instance.
            so = RF.GetById<ShippingOrder>(so.Id);
            // Only details in Delivery state are uploaded. Assignments are keyed by detail id, and
            // serial numbers by AssignId, to match the lookups in CreateDirectUpLoadParam.
            var dtlList = so.ShippingOrderDetailList.Where(s => s.OrderState == ShippingOrderState.Delivery).ToList();
            var assignDic = so.ShippingOrderAssignList.GroupBy(p => p.ShippingOrderDetailId).ToDictionary(s => s.Key, p => p.ToList());
            // ToDictionary throws if grouping gives duplicate keys, which cannot happen here,
            // because GroupBy makes each key unique.
            var snDic = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderSns(so.Id).GroupBy(p => p.AssignId).ToDictionary(s => s.Key, p => p.ToList());
            var dtlparam = CreateDirectUpLoadParam(so, dtlList, assignDic, snDic);
            var logs = new UploadLog("直接调拨单创建保存", fFormId, so.No, so.Id, string.Join<Double>(",", dtlList.Select(TempN => TempN.Id)));
            var erpResult = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(fFormId, (int)ErpUploadState.Create, logs, dtlparam);
            return erpResult;
        }
        /// <summary>
        /// 直接调拨单SAP参数转换
        /// </summary>
        /// <param name="so">直接调拨单实体</param>
        /// <param name="dtlList">直接调拨单明细列表</param>
        /// <returns></returns>
        [EditConfigService]
        public virtual UpLoadParam<CreateDirectParam> CreateDirectUpLoadParam(ShippingOrder so, List<ShippingOrderDetail> dtlList, Dictionary<double, List<ShippingOrderAssign>> assignDic, Dictionary<string, List<ShippingOrderSn>> snDic)
        {
            CreateDirectParam createDirectParam = new CreateDirectParam();
            List<CreateDirectDetail> createDirectDetails = new List<CreateDirectDetail>();
            createDirectParam.FBillNo = so.No;
            // The ERP bill type comes from the order's transaction code, and the stock
            // organisation from the inventory-org external id. FDate is the upload time as a
            // string.
            createDirectParam.FBillTypeID = new Number() { FNumber = so.Transaction.Code };
            createDirectParam.FStockOrgId = new Number() { FNumber = AppRuntime.Service.Resolve<InvOrgExtController>().GetExternalId() };
            createDirectParam.FDate = DateTime.Now.ToString();
            // One ERP entry is made per assignment, not per detail. A detail with assignments of
            // quantity 5 and 3 yields two entries with FQty 5 and 3. They share the material code
            // and destination warehouse, and each takes its source warehouse from its own picking
            // location. A detail with no assignments adds nothing.
            foreach (var dtl in dtlList)
            {
                // The item's ItemStockData is looked up once per detail and reused for all of its
                // assignments. All of them also share the same timestamp.
                var ii = Query<ItemStockData>().Where(p => p.ItemId == dtl.ItemId).FirstOrDefault();
                var datetime = DateTime.Now;
                if (assignDic.TryGetValue(dtl.Id, out var assignList))
                {
                    foreach (var assign in assignList)
                    {
                        var createDirectDetail = new CreateDirectDetail()
                        {
                            FMaterialId = new Number() { FNumber = dtl.Item.Code },
                            FQty = (decimal)assign.ShippingQty.Value,
                            FDestStockId = new Number() { FNumber = dtl.ToErpWarehouse?.Code }, //收货仓库
                            FSrcStockId = new Number() { FNumber = assign.PickingStorageLocation?.ErpWarehouse?.Code },//发货仓
                            FBomId = string.IsNullOrEmpty(assign.LotAtt08) ? null : new Number() { FNumber = assign.LotAtt08 },
                        };
                        if (ii != null)
                        {
                            // Here the lot is sent only for batch-managed items (IsBatch true). A
                            // null ItemStockData row means no lot and no dates.
                            if (ii.IsBatch == true) createDirectDetail.FLot = new Number() { FNumber = assign.PickingLot?.LotAtt04 };
                            if (ii.ShelfLife != null)
                            {
                                // Dates are filled only when the item has a shelf life. The
                                // production date is the current time, and the expiry comes from
                                // ComputeEndDate.
                                var expirationDate = AppRuntime.Service.Resolve<ItemExtController>().ComputeEndDate(ii, datetime);
                                createDirectDetail.FProduceDate = datetime.ToString();
                                createDirectDetail.FExpiryDate = expirationDate.ToString();
                            }
                        }
                        List<BaseSerialSubEntity> subList = new List<BaseSerialSubEntity>();
                        // Serial numbers follow the same rule as the edit path: included only for
                        // SN-managed items that have entries for this AssignId, otherwise an empty
                        // list.
                        if (CheckItemIsSnManage(assign.ItemId) && snDic.TryGetValue(assign.AssignId, out var snList))
                        {
                            foreach (ShippingOrderSn sn in snList)
                            {
                                BaseSerialSubEntity baseSerialSubEntity = new BaseSerialSubEntity()
                                {
                                    FSerialNo = sn.SN
                                };
                                subList.Add(baseSerialSubEntity);
                            }
                        }
                        createDirectDetail.FSerialSubEntity = subList;
                        createDirectDetails.Add(createDirectDetail);
                    }
                }
            }
            // The finished entry list is wrapped in UpLoadParam, which CreateErpDirect passes to
            // ErpUpload with the Create state.
            createDirectParam.FBillEntry = createDirectDetails;
            var CreateDirectParams = new UpLoadParam<CreateDirectParam>(createDirectParam);
            return CreateDirectParams;

        }
    }
}
