/*
 * Builds ERP requests for supplier return documents from shipping orders and sends some of them.
 * UploadCreateSupplierReturn uses cloudType to choose its path: 1 creates a "PUR_MRAPP" return
 * application for each order and writes the returned ERP id back, and 3 submits each order by its
 * ERP key. The two push builders produce "PUR_MRB" push requests with one custom parameter per
 * entry; the second one also writes ERP keys onto the caller's assigns.
 * SupplierReturnCreateUpLoadParam builds a save request with one entry per assignDic key, covering
 * quantity, dates, warehouse, lot and serial numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.LES;
using CYVIVO.MES;
using CYVIVO.EventMessages;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.WMS.Common;
using Newtonsoft.Json;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;
namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderUploadController: DomainController
    {
        #region 供应商退货领料单

        //供应商退货领料单创建
        private void UploadCreateSupplierReturn(int cloudType, List<ShippingOrder> sos, double? ErpBatchId = null)
        {
            // Any cloudType other than 1 or 3 matches no case, so nothing is sent.
            switch (cloudType)
            {
                case 1:
                    string objNumber = "PUR_MRAPP";
                    //逐个创建ERP退料申请单
                    foreach (var so in sos)
                    {
                        //请求ERP系统
                        var soForItem = RF.GetById<ShippingOrder>(so.Id);
                        // Only detail lines in Delivery state are uploaded, and their ids serve as
                        // both the ERP entry ids and the keys for fetching assigns.
                        var DeliveryLine = soForItem.ShippingOrderDetailList.Where(s => s.OrderState == ShippingOrderState.Delivery);
                        var ErpEntryIds = DeliveryLine.Select(TempN => TempN.Id).ToList();
                        // Assigns come from ShippingOrderController for exactly those Delivery
                        // line ids.
                        var assignList = AppRuntime.Service.Resolve<ShippingOrderController>().GetShippingOrderAssigns(ErpEntryIds);
                        var assigns = assignList.ToList();

                        UpLoadParam<PurMrAppCreateParam> UpParam = CreatePurMrAppUpLoadParam(soForItem, assigns);

                        // The upload below passes 0 as its cloud type on this create path, while
                        // the submit path passes the real cloudType.
                        UploadLog uploadLog = new UploadLog("退料申请单创建", objNumber, so.No,
                                                     so.Id, string.Join(",", ErpEntryIds), ErpBatchId);
                        //请求ERP 返回结果集
                        var response = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(objNumber, 0, uploadLog, UpParam);
                        //ERP返回结果集 转换为有效信息
                        CYVIVO.EventMessages.ErpUpdaLoad.Data.ErpResult erpResult = JsonConvert.DeserializeObject<ErpResult>(response.ResponseStr);
                        // If ERP reports failure, nothing is written back and the loop goes on to
                        // the next order.
                        if (erpResult.Result.ResponseStatus.IsSuccess)
                        {
                            // Only the first success entity's Id is stored as the order's ERP
                            // number.
                            SetShippingOrderErpNo(soForItem, erpResult.Result.ResponseStatus.SuccessEntitys[0].Id, objNumber);
                        }
                    }
                    break;
                case 3:
                    foreach (ShippingOrder so in sos)
                    {
                        // The order is reloaded by id, and its ErpKey becomes the Ids of the
                        // submit request.
                        var soForItem = RF.GetById<ShippingOrder>(so.Id);
                        var SubmitParam = new SubmitParam()
                        {
                            Ids = soForItem.ErpKey,
                        };
                        string PurMrAppNumber = "PUR_MRAPP";
                        string soDescripton = "退料申请单提交";
                        // The log lists every detail id of the order, not only the Delivery lines
                        // the create path used.
                        string rDtlIds = string.Join(",", soForItem.ShippingOrderDetailList.Select(TempN => TempN.Id));
                        UploadLog uploadLog = new UploadLog(soDescripton, PurMrAppNumber, soForItem.No,
                                     soForItem.Id, rDtlIds, ErpBatchId);

                        // The response is not read, so a rejected submit leaves no trace in the
                        // order.
                        var response = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(PurMrAppNumber, cloudType, uploadLog,SubmitParam);
                    }
                    break;
            }
        }


        /// <summary>
        /// EntryIds and CustomParams both come from dtlDic keys. For example, keys "11" and "12"
        /// give EntryIds "11,12" and CustomParams {"11":"0","12":"0"}.
        /// </summary>
        public virtual PushParam CreateSupplierReturnPushParam(Dictionary<string, List<ShippingOrderDetail>> dtlDic, Dictionary<string, List<ShippingOrderAssign>> assignDic)
        {
            PushParam pushParam = new PushParam("PUR_MRB", "");
            pushParam.EntryIds = string.Join(",", dtlDic.Select(TempN => TempN.Key));
            //目标单据
            pushParam.TargetFormId = "PUR_MRB";
            //默认规则转单
            pushParam.IsEnableDefaultRule = "true";
            //保存失败时是否转为草稿单
            pushParam.IsDraftWhenSaveFail = "true";
            Dictionary<string, string> customParams = new Dictionary<string, string>();

            List<ShippingOrderAssign> assigns = new List<ShippingOrderAssign>();
            List<ShippingOrderAssign> tmpList=new List<ShippingOrderAssign>();
            foreach (var kp in dtlDic)
            {
                assigns.Clear();
                if (assignDic.TryGetValue(kp.Key, out tmpList))
                    assigns.AddRange(tmpList);
                customParams.Add(kp.Key.ToString(), "0");               
            }
            pushParam.CustomParams = customParams;

            return pushParam;
        }

        /// <summary>
        /// 退货出库单
        /// </summary>
        /// <param name="dtlDic"></param>
        /// <param name="assignDic"></param>
        /// <returns></returns>
        public virtual PushParam CreatePcSupplierReturnPushParam(Dictionary<string, List<ShippingOrderDetail>> dtlDic, Dictionary<double, List<ShippingOrderAssign>> assignDic)
        {
            PushParam pushParam = new PushParam("PUR_MRB", "");
            //目标单据
            pushParam.TargetFormId = "PUR_MRB";
            //默认规则转单
            pushParam.IsEnableDefaultRule = "true";
            //保存失败时是否转为草稿单

            pushParam.IsDraftWhenSaveFail = "true";

            Dictionary<string, string> customParams = new Dictionary<string, string>();

            List<ShippingOrderAssign> assigns = new List<ShippingOrderAssign>();
            List<ShippingOrderAssign> tmpList = new List<ShippingOrderAssign>();

            //收货单的没有erp分录ID 取收货单的erp单号 并添加到收货明细对应的disspatch中
            var asnNo = dtlDic.Select(s => s.Value).SelectMany(s => s).Select(s => s.AsnNo).ToList().Distinct().ToList();
            // The distinct AsnNo values of every detail in dtlDic are used to fetch a map from
            // dtlDic key to ERP entry key.
            var keyValues = AppRuntime.Service.Resolve<CYVIVO.EventMessages.IReceipt>().GetAsnDtlErpKeyByAsnNos(asnNo);
            var entryIds = new List<string>();
            foreach (var kp in dtlDic)
            {

                assigns.Clear();
                string erpKey;
                // A key with no ERP mapping is skipped entirely and adds neither an entry id nor a
                // custom parameter.
                if (!keyValues.TryGetValue(kp.Key, out erpKey))
                    continue;
                entryIds.Add(erpKey);
                foreach (var item in kp.Value)
                {
                    if (assignDic.TryGetValue(item.Id, out tmpList))
                    {
                        // Assigns are looked up by detail Id, so one entry can collect assigns
                        // from several details.
                        assigns.AddRange(tmpList);//出库单明细分配信息

                        //将erpkey赋给收货包装分配建立关联
                        tmpList.ForEach(p => p.ErpKey = erpKey);
                        // The same list objects are stamped with erpKey, so the caller sees the
                        // changes through assignDic.
                        assignDic[item.Id] = tmpList;
                    }
                }
                // The value is the assign count minus one: three assigns give "2" and none give
                // "-1". A repeated erpKey would make Add throw.
                customParams.Add(erpKey, (assigns.Count - 1).ToString());            
            }
            pushParam.EntryIds = string.Join(",", entryIds);
            pushParam.CustomParams = customParams;
            return pushParam;
        }

        /// <summary>
        /// 退料申请单保存请求对象
        /// </summary>
        /// <param name="so"></param>
        /// <param name="assignDic"></param>
        /// <param name="snDic"></param>
        /// <returns></returns>
        public virtual UpLoadParam<SupplierReturnSaveParam> SupplierReturnCreateUpLoadParam(ShippingOrder so, Dictionary<string, List<ShippingOrderAssign>> assignDic, Dictionary<string, List<ShippingOrderSn>> snDic)
        {
            //组装请求Data数据
            SupplierReturnSaveParam saveParam = new SupplierReturnSaveParam();
            var entrys = new List<FPURMRBENTRY>();
            // The header carries the order's ERP key as FID and the order number in the custom
            // field.
            saveParam.FID = so.ErpKey;
            saveParam.F_evtatro_MOMTLDH = so.No;
            // Detail ids from every assign are loaded once, and each entry below filters from this
            // list.
            var detailIds = assignDic.SelectMany(p => p.Value).Select(s => s.ShippingOrderDetailId).Distinct().ToList();
            //出库单明细
            var itemList = this.Query<ShippingOrderDetail>().Where(p => detailIds.Contains(p.Id)).ToList();
            //找到 抽检数量大于0的收货明细IDList
            var asnDeliveryIds = itemList.Where(p => p.SampleDestructQty > 0 && p.AsnDeliveryDetailId != null).Select(p => p.AsnDeliveryDetailId).Distinct().ToList();//RT_0049

            //过滤出出库单明细是委外抽检出库并且待出库数量小于等于0中的收货明细ID与ExceptQty驱动的字典
            var ExceptQty = this.Query<ShippingOrderDetail>().Where(p => p.OrderState == ShippingOrderState.PreDelivered && asnDeliveryIds.Contains(p.AsnDeliveryDetailId) && p.ShippingQty <= 0).ToList().GroupBy(p => p.AsnDeliveryDetailId).ToDictionary(s => s.Key , p => p.Sum(q => q.ExpectQty));
            
            // Each assignDic key becomes one FPURMRBENTRY, and that key is used as FEntryID.
            foreach (var dic in assignDic)
            {
                //把分配表中的DeatailID取出 放入一个集合
                var assignList = dic.Value;
                var dtlIds = assignList.Select(s => s.ShippingOrderDetailId).Distinct().ToList();
                var itemDtlList = itemList.Where(p => dtlIds.Contains(p.Id)).ToList();
                //把ExpectQty叠加
                var dtlAsnDeliveryIds = itemDtlList.Where(p => p.SampleDestructQty > 0 && p.AsnDeliveryDetailId != null).Select(p => p.AsnDeliveryDetailId).Distinct().ToList();//RT_0047

                // reduceWaiteQty adds the pending ExpectQty of PreDelivered lines that share an
                // ASN delivery detail with sampled details of this entry.
                decimal reduceWaiteQty = 0;
                if (dtlAsnDeliveryIds.Count > 0)
                {
                    foreach (var qty in dtlAsnDeliveryIds)
                    {
                        decimal waiteQty;
                        if (ExceptQty.TryGetValue(qty, out waiteQty))
                        {

                            reduceWaiteQty += waiteQty;

                            // Setting the value to zero means each ASN delivery detail's pending
                            // quantity is counted once. With ExceptQty {A:5}, the first entry that
                            // uses A adds 5 and any later entry adds 0.
                            ExceptQty[qty] = 0;
                        }
                    }
                }

                // Stock data comes from the first assign's item, and First throws if an assign
                // list is empty. FRMREALQTY is the picked quantity plus the detail shortfall plus
                // reduceWaiteQty. For example, picking 4+6, details Expect 12 + Destroy 1 −
                // Picking 10, and waiting 5 give 10+3+5=18.
                var item = this.Query<ItemStockData>().Where(p => p.ItemId == dic.Value.First().ItemId).FirstOrDefault();
                //创建FPURMRBENTRY并赋值
                var entity = new FPURMRBENTRY()
                {
                    FEntryID = dic.Key.ToString(),
                    //组装退料数量 找到OutStoreRequireReturnQty <= 0的数据进行相加 相加后赋值
                    //PickingQty有可能为null 换成Value来求合
                    FRMREALQTY = dic.Value.Sum(s => s.PickingQty).Value + itemDtlList.Sum(s => s.ExpectQty + s.DestroyQty - s.PickingQty) + reduceWaiteQty,
                };
                //组装生产和过期日期
                DateTime dtNow = DateTime.Now;
                // The one-year default expiry is never written. The dates are set only when the
                // item has a ShelfLife, and otherwise both stay unset.
                DateTime dtEXPIRYDATE = dtNow.AddDays(365);
                if (item != null && item.ShelfLife != null)
                {
                    // The expiry date is computed from the item's shelf data starting at the
                    // current time.
                    dtEXPIRYDATE = AppRuntime.Service.Resolve<CYVIVO.WMS.Common.ItemExtController>().ComputeEndDate(item, dtNow);//过期日期
                    // ToString uses the current culture's date format.
                    entity.FProduceDate = dtNow.ToString();
                    entity.FEXPIRYDATE = dtEXPIRYDATE.ToString();
                }

                //FStockID需要关联表
                var assign = assignList.FirstOrDefault();
                // The warehouse is taken from the first assign only, and any missing link in the
                // chain leaves FNumber null.
                entity.FStockId = new Number { FNumber = assign?.PickingStorageLocation?.ErpWarehouse?.Code };

                // A null IsBatch counts as not batch-managed, so no lot is sent.
                if (item != null && item.IsBatch.GetValueOrDefault())
                {
                    // The lot comes from the first assign's picking lot attribute.
                    entity.FLot = new Number { FNumber = assign?.PickingLot?.LotAtt04 };
                }
                //如果是序列号料号 则创建出的FPURMSNentity
                var list = new List<BaseSerialSubEntity>();
                foreach (var a in assignList)
                {
                    // Serials are added only for SN-managed items that have entries in snDic under
                    // their AssignId.
                    if (CheckItemIsSnManage(a.ItemId) && snDic.TryGetValue(a.AssignId, out var sns))
                    {
                        foreach (var sn in sns)
                        {
                            var aa = new BaseSerialSubEntity
                            {
                                FSerialNo = sn.SN
                            };
                            // Serials from every assign of the entry go into one list.
                            list.Add(aa);
                        }
                    }
                }
                // The list stays empty when no serials apply.
                entity.FSerialSubEntity = list;
                entrys.Add(entity);
            }
            // The entries keep the iteration order of assignDic.
            saveParam.FPURMRBENTRY = entrys;
            //组装最终对象
            var UpParam = new UpLoadParam<SupplierReturnSaveParam>(saveParam);
            // The request is returned without being sent, so the caller does the upload.
            return UpParam;
        }
        #endregion
    }
}
