/*
 * Pushes repacking lists to a remote TMS service or, when the transfer switch in configuration is
 * off, only moves their states locally. Both public entry points load the lists and pass them with
 * an operation to ExecuteCommand. ExecuteCommand checks the origin-address config, fetches an
 * OAuth2 token into the shared _token field, and loads the linked item lines, shipping order
 * details and notice plans for the whole batch. For each list it builds a payload with
 * MakePushData, sends it with PushToTMS and saves the list. PushToTMS keeps a SysUploadTmsLog row
 * per source number, numbers repeated ADD requests, and on an unauthorized error refreshes _token
 * and calls itself again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.Logging;
using CYVIVO.ShipPlan;
using CYVIVO.Utils;
using CYVIVO.WMS.Shipment.Packings.Configs;
using CYVIVO.WMS.Shipment.Packings.ViewModels;
using CYVIVO.PO;
using CYVIVO.Oauth2Request;
using IdentityModel.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Diagnostics;

namespace CYVIVO.WMS.Shipment.Packings
{
    public partial class RePackingListController : DomainController, IRePackingListService
    {
        /// <summary>
        /// 单据执行操作
        /// </summary>
        /// <param name="entities">单据列表</param>
        /// <param name="opration">操作</param>
        /// <returns>单据处理结果</returns>
        private Dictionary<double, bool> ExecuteCommand(EntityList<DeliveryRePackingList> entities, TmsOperation opration)
        {
            //获取配置
            var originAddress = ConfigService.GetConfig<OriginAddressConfigValue>(new OriginAddressConfig(), typeof(DeliveryRePackingList));

            // The config check comes before the empty-input shortcut, so a missing origin address
            // throws even for an empty id list.
            if (string.IsNullOrWhiteSpace(originAddress.OriginAddress))
                throw new ValidationException("请先配置初始地址");

            // An empty batch returns an empty map without requesting a token or touching the
            // database.
            if (!entities.Any()) return new Dictionary<double, bool>();

            // The default is false, so without this key no remote call is made and only the local
            // state change below runs.
            var transfer = AppRuntime.Config.Get<bool>("TmsRemoteOptions:IsTransfer",false);

            // Local-only path: Submit and Update become Submit, Cancel and Abort become Create,
            // and Close becomes Cancel; the upload fields are left as they are and the returned
            // map is empty.
            if (!transfer)
            { 
                foreach (var item in entities)
                {
                    switch (opration)
                    {
                        case TmsOperation.Submit:
                            item.State = DeliveryRePackingState.Submit;
                            break;
                        case TmsOperation.Update:
                            item.State = DeliveryRePackingState.Submit;
                            break;
                        case TmsOperation.Cancel:
                            item.State = DeliveryRePackingState.Create;
                            break;
                        case TmsOperation.Close:
                            item.State = DeliveryRePackingState.Cancel;
                            break;
                        case TmsOperation.Abort:
                            item.State = DeliveryRePackingState.Create;
                            break;
                        default:
                            break;
                    }
                }
                // All lists are saved in one call after every state has been set.
                RepositoryFactory.Save(entities);
                return new Dictionary<double, bool>();
            }

            // The token is kept in a field because PushToTMS reads _token for every push in this
            // batch and replaces it when the server rejects it.
            _token = MakeTmsToken();

            // Without a token the method logs and returns an empty map; no entity is changed or
            // saved.
            if (string.IsNullOrEmpty(_token))
            {
                LogManager.Logger.Info("获取TMS认证token失败");
                return new Dictionary<double, bool>();
            }
            LogManager.Logger.Info("获取TMS认证token成功");

            //查询物资对应出库单明细
            var detailId = entities.SelectMany(t => t.DetailList.Select(x => x.Id));
            // Item lines for every detail of every list are loaded once, so MakePushData can
            // filter them in memory for each list instead of querying per list.
            var itemList = detailId.SplitContains(temp =>
                   Query<DeliveryReItemList>().Where(t => temp.Contains(t.DeliveryRePackingDetailId)).ToList()
               );

            //查询出库单明细
            var soIds = itemList.Select(t => t.ShippingOrderId);
            // Details are loaded together with their ShippingOrder, keyed by the shipping order
            // ids found on the item lines.
            var soDetails = soIds.SplitContains(temp =>
                Query<ShippingOrderDetail>().Where(t => temp.Contains(t.ShippingOrderId)).ToList(null, new EagerLoadOptions().LoadWith(ShippingOrderDetail.ShippingOrderProperty))
            );
            //查询出库单计划
            var planNos = soDetails.Where(t => !string.IsNullOrEmpty(t.OrderNo)).Select(t => t.OrderNo).Distinct();

            // Plans are found by the distinct non-empty OrderNo of the details, with Customer
            // loaded because MakePushData reads Customer.Salesman.
            var plans = planNos.SplitContains(temp =>
                Query<ShippingNoticePlan>().Where(t => temp.Contains(t.No)).ToList(null, new EagerLoadOptions().LoadWith(DeliveryPlan.CustomerProperty))
            );
            // This throws before any push or save when the batch as a whole yields no plan.
            if (!plans.Any())
            {
                throw new ValidationException("没有找到发货通知单号");
            }

            //TMS操作结果

            var result = entities.ToDictionary(t => t.Id, t => false);
            // Every list starts as false in the result map; only a push that returns without
            // throwing overwrites its entry.
            var operation = "";
            // Submit maps to ADD and Update to UPDATE, while Cancel, Close and Abort all map to
            // DELETE; any other value leaves an empty code.
            switch (opration)
            {
                case TmsOperation.Submit:
                    operation = "ADD";
                    break;
                case TmsOperation.Update:
                    operation = "UPDATE";
                    break;
                case TmsOperation.Cancel:
                    operation = "DELETE";
                    break;
                case TmsOperation.Close:
                    operation = "DELETE";
                    break;
                case TmsOperation.Abort:
                    operation = "DELETE";
                    break;
                default:
                    break;
            }

            // Collects the ShippingOrderSn ids of lists closed successfully, released together
            // after the loop.
            var snIds = new List<double>();
            var dataList = new List<PushPayloadData>();

            // MakePushData and PushToTMS run outside the inner try, so an exception from them ends
            // the loop; the list being processed is not saved and later lists are not pushed.
            try
            {
            foreach (var dr in entities)
            {
                //组装数据
                var data = MakePushData(dr, itemList, soDetails, plans, originAddress.OriginAddress, operation);

                //推送TMS
                var res = PushToTMS(data);

                // The inner try covers only the state changes, and its finally saves the list
                // whichever branch ran.
                try
                {
                    if (res.Success)
                    {
                        // A successful ADD or UPDATE marks the list processed, stamps the upload
                        // time and clears any earlier error message.
                        if (opration == TmsOperation.Submit || opration == TmsOperation.Update)
                        {
                            dr.State = DeliveryRePackingState.Submit;
                            dr.UploadState = UploadState.Processed;
                            dr.UploadDateTime = DateTime.Now;
                            dr.RequestState = UploadRequestState.Success;
                            dr.ExMessage = "";
                        }
                        // A successful Cancel returns the list to Create and leaves the upload
                        // fields null, so it can be submitted again.
                        if (opration == TmsOperation.Cancel)
                        {
                            dr.State = DeliveryRePackingState.Create;
                            dr.UploadState = UploadState.Unprocessed;
                            dr.UploadState = null;
                            dr.UploadDateTime = null;
                            dr.RequestState = null;
                        }
                        // A successful Close moves the list to Cancel and gathers the SN ids from
                        // the details' own detail lists.
                        if (opration == TmsOperation.Close)
                        {
                            dr.State = DeliveryRePackingState.Cancel;
                            dr.UploadState = null;
                            dr.UploadDateTime = null;
                            dr.RequestState = null;

                            snIds.AddRange(dr.DetailList.SelectMany(p => p.DetailList).Select(p => p.ShippingOrderSnId));
                        }

                        // A successful Abort keeps the list's State and marks it for retry.
                        if (opration == TmsOperation.Abort)
                        {
                            dr.UploadState = UploadState.Retry;
                            dr.UploadDateTime = null;
                            dr.RequestState = null;
                        }
                    }
                    else
                    {
                        // A reply with Success false sets State to Submit for any operation and
                        // stores the TMS message for display.
                        dr.UploadState = UploadState.Retry;
                        dr.State = DeliveryRePackingState.Submit;
                        dr.ExMessage = res.Message;
                    }

                    // Reached only when the state changes above did not throw.
                    result[dr.Id] = res.Success;
                }
                catch (Exception e)
                {
                    // On an exception the result entry stays false and the message is kept on the
                    // list.
                    dr.UploadState = UploadState.Retry;
                    dr.ExMessage = e.Message;
                }
                finally
                {
                    // Saving per list keeps earlier lists' states if a later push throws.
                    RepositoryFactory.Save(dr);
                }
            }
            }
            finally
            {
                // Runs once after the loop, also when a later push throws, so only successfully
                // closed lists release their SNs.
                if (snIds.Any())
                {
                    // One bulk update clears RePackingNo and IsDeliveryPacking on every collected
                    // SN without loading them.
                    DB.Update<ShippingOrderSn>().Set(p => p.RePackingNo, "").Set(p=>p.IsDeliveryPacking,false)
                        .Where(p => snIds.Contains(p.Id)).Execute();
                }
            }

            return result;
        }

        /// <summary>
        /// Builds one list's payload by filtering the batch-loaded data: item lines by this list's
        /// detail ids, shipping order details by those lines' order ids where a ShippingNoticePlan
        /// is loaded, and plans by those details' OrderNo.
        /// </summary>
        private PushPayloadData MakePushData(DeliveryRePackingList entity,
            EntityList<DeliveryReItemList> itemList,
            EntityList<ShippingOrderDetail> soDetails,
            EntityList<ShippingNoticePlan> plans,
            string originAddress,
            string opration)
        {
            //获取表头对应的物资信息
            var dtlIds = entity.DetailList.Select(t => t.Id);
            // These LINQ filters are deferred and run again each time they are enumerated below.
            var items = itemList.Where(t => dtlIds.Contains(t.DeliveryRePackingDetailId));

            //获取表头对应出库单明细
            var soDtls = soDetails.Where(t => items.Select(x => x.ShippingOrderId).Contains(t.ShippingOrderId)).Where(t=>t.ShippingNoticePlan!=null);

            //构造出一个发货通知单下 多货主数据 
            var bn = string.Join(",", items.Select(t => t.ErpBillNo).Distinct());

            //获取出库单对应的计划，用来传wms发货通知单号
            var filterPlans = plans.Where(t => soDtls.Select(x=>x.OrderNo).Contains(t.No));

            //对接 webapi需要业务员名称
            var ass = filterPlans.Where(t => t.Customer != null).Select(t => t.Customer.Salesman).Distinct();

            // Plans are ordered by Id, so the lowest-Id plan gives Xid and the address fields; for
            // plan Ids 12 and 7, plan 7 is used.
            var orderNo2Plan = filterPlans.ToList().OrderBy(t => t.Id);
            var firstPlan = orderNo2Plan.ToList()[0];

            //出货计划对应的发货通知车次
            var pici = string.Join(",", filterPlans.Select(t => t.F_evtatro_PIHAO).Distinct());
            //片区
            var area = string.Join(",", filterPlans.Select(t => t.AssistantArea).Distinct());
            //物资配置
            var tmsConfig = ConfigService.GetConfig<TmsWeightSelectedConfigValue>(new TmsWeightSelectedConfig(), typeof(DeliveryRePackingList));
            // Multi-valued fields are joined with commas after Distinct, so sales orders SO1, SO1,
            // SO2 give "SO1,SO2". Empty area and batch text fall back to "无", and an empty bill
            // number to "0". RealAddress uses ETailerAddress unless it is blank after trimming.
            // TotalItemWeight takes NetWeight when WeightFrom is 0 and VolumeWeight otherwise,
            // with null treated as zero. MovementLine merges items with the same code and name, so
            // two lines for item A with Qty 3 and 5 become one line with 8.
            return new PushPayloadData
            {
                Xid = firstPlan.No,
                CustomerCode = entity.Customer.Code,
                CustomerName = entity.Customer.Name,
                Attribute1 = string.Join(",", soDtls.Select(t => t.SaleOrderNo).Distinct()),
                Attribute2 = string.Join(",", filterPlans.Select(t => t.SalesDepartment).Distinct()),
                Attribute3 = string.IsNullOrEmpty(area) ? "无" : area,
                Attribute4 = string.Join(",", ass),
                Attribute5 = string.IsNullOrEmpty(pici) ? "无" : pici,
                Attribute25 = 0,
                LineProcessCode = opration,
                Remark = string.Join(",", filterPlans.Where(t=>!string.IsNullOrEmpty(t.DtlRemark)).Select(t => t.DtlRemark).Distinct()),
                MainRemark = string.Join(",", filterPlans.Where(t=>!string.IsNullOrEmpty(t.Remark)).Select(t=>t.Remark).Distinct()),
                OriginAddress = originAddress,
                Province = firstPlan.Province,
                Municipality = firstPlan.Municipality,
                District = firstPlan.District,
                RealAddress = string.IsNullOrWhiteSpace(firstPlan.ETailerAddress?.Trim()) ? firstPlan.Address : firstPlan.ETailerAddress,
                Consignee = firstPlan.Consignee,
                ConsignerPhone = firstPlan.ConsignerPhone,
                BusinessNumber = string.IsNullOrEmpty(bn) ? "0" : bn,
                PickupWeight = entity.VolumeWeight ?? decimal.Zero,

                TotalItemWeight = (int)tmsConfig.WeightFrom == 0 ? entity.NetWeight ?? decimal.Zero : entity.VolumeWeight ?? decimal.Zero,

                //车数想给送达数量
                PickupCount = entity.PackingNum ?? decimal.Zero,

                //按物资汇总
                MovementLine = items.GroupBy(t => new { t.ItemCode, t.ItemName }).Select(g => new Movementline
                {
                    ItemCount = g.Sum(x => x.Qty),
                    Weight = g.Sum(x => x.Weight),
                    ItemXid = g.Key.ItemCode,
                    ItemName = g.Key.ItemName
                }).ToArray()
            };
        }

        /// <summary>
        /// 生成令牌
        /// </summary>
        /// <returns></returns>
        private string MakeTmsToken()
        {
            // The token request parameters come from configuration on every call, and the async
            // call is blocked on with .Result, so its failures arrive wrapped in an
            // AggregateException.
            var tmsOauth2Request = AppRuntime.Service.Resolve<Oauth2RequestService>();
            // 从配置获取认证参数
            PasswordTokenRequest pwdRequest = AppRuntime.Config.Get<PasswordTokenRequest>("TmsRemoteOptions:Authorize", null);
            var accessToken = tmsOauth2Request.GetAccessTokenAsync(() =>
            {
                return pwdRequest;
            }).Result;

            return accessToken;
        }


        /// <summary>
        /// 推送至TMS
        /// </summary>
        /// <param name="payload">推送实体</param>
        /// <returns></returns>
        private ResponsePayloadData PushToTMS(PushPayloadData payload)
        {
            // The URL is read on each call and also stored on the log row.
            var url = AppRuntime.Config.Get<string>("TmsRemoteOptions:ServiceUrl", null);
            // The original Xid is kept so that a retry after a token refresh starts numbering from
            // the source number, not from the suffixed one.
            var sourceXid = payload.Xid;

            // 增加发货单发起请求记录并赋值
            var sysTmsLog = Query<SysUploadTmsLog>().Where(t => t.SourceNo == payload.Xid).OrderByDescending(t => t.Num).FirstOrDefault();

            // The first request for a source number is sent as Xid plus "-1", so N100 becomes
            // N100-1; this applies to any operation code.
            if (sysTmsLog == null)
            {
                var orderNo = payload.Xid + "-1";

                sysTmsLog = new SysUploadTmsLog
                {
                    InterfaceAddr = url,
                    OrderNo = orderNo,
                    SourceNo = payload.Xid,
                    Num = 1
                };
                payload.Xid = orderNo;
            }
            else if (payload.LineProcessCode.Equals("ADD", StringComparison.OrdinalIgnoreCase))
            {
                // A repeated ADD sends a new numbered order: when the latest row is N100-2, a new
                // row N100-3 is created and sent. The old row object is replaced, so only the new
                // row is saved.
                var sourceNo = sysTmsLog.SourceNo;
                sysTmsLog.Num++;
                
                var newOrderNo = sourceNo + string.Format("-{0}", sysTmsLog.Num);
                sysTmsLog = new SysUploadTmsLog
                {
                    InterfaceAddr = url,
                    OrderNo = newOrderNo,
                    SourceNo = sourceNo,
                    Num = sysTmsLog.Num
                };
                payload.Xid = newOrderNo;
            }
            else if (payload.LineProcessCode.Equals("UPDATE", StringComparison.OrdinalIgnoreCase))
            {
                // UPDATE reuses the latest row and counts a retry, and the Xid stays the plain
                // source number. DELETE with an existing row only refreshes its times and state.
                sysTmsLog.RetryCount++;
            }

            sysTmsLog.RequestDate = DateTime.Now;
            // The row stays Failed unless a reply is parsed below.
            sysTmsLog.RequestState = RequestState.Failed;

            //增加测试时间
            var sw = Stopwatch.StartNew();

            // When _token is empty, no request is sent and this empty object is returned.
            var responsePayloadData = new ResponsePayloadData();

            try
            {
                if (!string.IsNullOrEmpty(_token))
                {
                    var jsonSerializerSettings = new JsonSerializerSettings();

                    // camelCase names are used both for the payload and for the wrapper that
                    // carries the payload as a JSON string.
                    jsonSerializerSettings.ContractResolver = new CamelCasePropertyNamesContractResolver();

                    var tmsOauth2Request = AppRuntime.Service.Resolve<Oauth2RequestService>();

                    var pushToTmsModel = new PushToTmsModel
                    {
                        Payload = JsonConvert.SerializeObject(payload, jsonSerializerSettings)
                    };

                    var postStr = JsonConvert.SerializeObject(pushToTmsModel, jsonSerializerSettings);

                    LogManager.Logger.Info("开始推送TMS，参数为：" + postStr);

                    // Blocking on .Result wraps errors, which is why the catch also checks
                    // InnerException.
                    var response = tmsOauth2Request.PostStringAsync<TmsResponse>(url, _token, postStr).Result;

                    //反序列化
                    responsePayloadData = JsonConvert.DeserializeObject<ResponsePayloadData>(response.Payload, jsonSerializerSettings);

                    // The log state follows the Success flag of the parsed reply, not the HTTP
                    // outcome.
                    sysTmsLog.RequestState = responsePayloadData.Success ? RequestState.Success : RequestState.Failed;
                    sysTmsLog.RequestStr = postStr;
                    sysTmsLog.ResponseStr = responsePayloadData.Message;
                    sysTmsLog.ResponseDate = DateTime.Now;
                }
            }
            catch (Exception e)
            {
                // On an unauthorized error the token is cleared and then requested again through
                // Tools.Retry with the arguments 3 and 1000. If a token is obtained, the push is
                // repeated recursively with the original Xid, and the recursive call writes its
                // own log row. This row stays Failed, and with no token the empty response is
                // returned.
                if (e is System.UnauthorizedAccessException || e.InnerException is System.UnauthorizedAccessException)
                {
                    //清空原始令牌，如果是接口重试则自动刷新token
                    _token = string.Empty;
                    //请求tms数据被拒绝，TMS登录过期，需要刷新令牌
                    Tools.Retry(() =>
                    {
                        _token = MakeTmsToken();
                    }, 3, 1000);
                    if (_token.IsNotEmpty())
                    {
                        payload.Xid = sourceXid;
                        responsePayloadData = PushToTMS(payload);
                    }
                }
                else
                {
                    // Other errors are logged and rethrown as a ValidationException; the finally
                    // still saves the log row first.
                    var message = $"推送TMS失败，失败原因：{e.Message}";
                    LogManager.Logger.Info(message);
                    sysTmsLog.ResponseDesc = message;
                    throw new ValidationException(e.Message);
                }
            }
            finally
            {
                // Runs on every path, so each call leaves a log row with its elapsed milliseconds
                // and operation code.
                sw.Stop();
                sysTmsLog.DelayTime = sw.ElapsedMilliseconds;
                sysTmsLog.Operation = payload.LineProcessCode;

                RepositoryFactory.Save(sysTmsLog);
            }

            return responsePayloadData;
        }

        public virtual void ReUploadDeliveryRePackingLists(List<double> idList)
        {
            // Re-upload always sends ADD, so each call for a source number that already has a log
            // row creates a new numbered order.
            ExecuteCommand(GetEntities(idList), TmsOperation.Submit);
        }

        public virtual void ModifyDeliveryRePackingLists(List<double> idList,TmsOperation state)
        {
            // The operation comes from the caller, and ExecuteCommand saves all state changes
            // itself.
            var result = ExecuteCommand(GetEntities(idList), state);
        }
    }
}
