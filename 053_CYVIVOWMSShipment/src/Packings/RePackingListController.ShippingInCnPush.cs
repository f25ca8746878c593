/*
 * Sends shipping batch records to TMS, one payload per shipment, and records the result on the
 * related packing lists. The batches are loaded by id. Their related shipment details, shipments,
 * shipping order details, notice plans, packing item lists, packing lists and carton specs are
 * then fetched in bulk queries before the loop. Inside the loop these preloaded sets are filtered
 * in memory by shipment. A token is stored in the shared _token field before any push. Each
 * packing list is then updated and saved one by one with the push outcome.
 */
using System;
using CYVIVO.EventMessages.WMS.Shipment;
using System.Collections.Generic;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ShipPlan;
using CYVIVO.ShipPlan.ShippingInCns;
using CYVIVO.WMS.Shipment.Packings.Configs;
using CYVIVO.WMS.Shipment.Packings.ViewModels;
using System.Linq;
using CYVIVO.WMS.Shipment.ShippingBoxs;
using CYVIVO.Logging;

namespace CYVIVO.WMS.Shipment.Packings
{
    public partial class RePackingListController : DomainController, IRePackingListService
    {
        /// <summary>
        /// 出运下发的批次传输TMS
        /// </summary>
        public virtual void ShippingInCnPushToTms(List<double> Ids,string operation)
        {
            // Logs the incoming ids before validation, so a call rejected by the check below still
            // leaves a trace.
            LogManager.Logger.Info("传输TMS，Ids参数为 "+String.Join(",",Ids));
            //配置的初始地址
            var originAddress = ConfigService.GetConfig(new OriginAddressConfig(), typeof(DeliveryRePackingList));
            // Throws before any query or push, so a missing origin address leaves every packing
            // list untouched.
            if (string.IsNullOrWhiteSpace(originAddress.OriginAddress))
                throw new ValidationException("请先配置初始地址");
            //生成Token
            _token = MakeTmsToken();
            //查出批次
            var cns = Ids.SplitContains(temp=>this.Query<ShippingInCnRecord>().Where(t=>temp.Contains(t.Id)).ToList());
            //查出出运明细
            var ddtlIds = cns.Select(t=>t.ShippingInCnDetailId).Distinct();
            // Only batches, details and item lists go through SplitContains; the shipment, order,
            // plan, packing list and carton queries pass their whole id set to a single Contains.
            var dtls = ddtlIds.SplitContains(temp=>this.Query<ShippingInCnDetail>().Where(t=>temp.Contains(t.Id)).ToList());
            //查出出运
            var shiipingInCnIds = dtls.Select(t=>t.ShippingInCnId);
            // The customer is eager loaded because the payload reads thisShipping.Customer.Code
            // and Name; a shipment without a customer would fail there.
            var shippings = this.Query<ShippingInCn>().Where(t=>shiipingInCnIds.Contains(t.Id)).ToList(null, new EagerLoadOptions().LoadWith(ShippingInCn.CustomerProperty));
            //查出出运单
            var shippingOrderDtlIds = dtls.Select(t=>t.ShippingOrderDetailId).Distinct();
            // Shipping order details are matched on each shipment detail's ShippingOrderDetailId.
            var shippingOrders = this.Query<ShippingOrderDetail>().Where(t=>shippingOrderDtlIds.Contains(t.Id)).ToList();
            //查出计划单
            var planNos = shippingOrders.Select(t=>t.OrderNo).Distinct();
            // Plans are matched on their No against the shipping order's OrderNo rather than by
            // id.
            var plans = this.Query<ShippingNoticePlan>().Where(t=>planNos.Contains(t.No)).ToList(null, new EagerLoadOptions().LoadWith(DeliveryPlan.CustomerProperty));
            //发运箱明细
            var reItemListIds = cns.Select(t=>t.ReItemListId).Distinct();
            // The packing detail is eager loaded because its list id and carton spec id are read
            // right after and in the loop.
            var reItemLists = reItemListIds.SplitContains(temp=>this.Query<DeliveryReItemList>().Where(t=>temp.Contains(t.Id)).ToList(null, new EagerLoadOptions().LoadWith(DeliveryReItemList.DeliveryRePackingDetailProperty)));
            //TMS重量来源配置
            var boxImpl = ConfigService.GetConfig(new TmsWeightSelectedConfig(), typeof(DeliveryRePackingList));
            //发运箱列表
            var reListIds = reItemLists.Select(t=>t.DeliveryRePackingDetail).Select(t=>t.DeliveryRePackingListId).Distinct();
            var reLists = this.Query<DeliveryRePackingList>().Where(t=>reListIds.Contains(t.Id)).ToList();
            //发运箱箱规Id
            var cartonIds = reItemLists.Select(t=>t.DeliveryRePackingDetail).Select(t=>t.CartonPackSpecificationId).Distinct();
            var boxs = this.Query<CartonPackSpecification>().Where(t=>cartonIds.Contains(t.Id)).ToList(null, new EagerLoadOptions().LoadWith(CartonPackSpecification.ItemProperty));

            // Grouping by ShippingInCnId gives one TMS push per shipment, however many batches the
            // ids cover.
            foreach (var item in cns.GroupBy(t=>t.ShippingInCnId))
            {
                var thisCn = cns.Where(t=>t.ShippingInCnId==item.Key).ToList();
                // First throws if the shipment row was not returned by the bulk query.
                var thisShipping = shippings.First(t=>t.Id == item.Key);
                var thisShippingDtls = dtls.Where(t=>t.ShippingInCnId==item.Key);
                var thisShippingOrders = shippingOrders.Where(x=>thisShippingDtls.Select(t=>t.ShippingOrderDetailId).Contains(x.Id));
                var thisPlans = plans.Where(t=>thisShippingOrders.Select(x=>x.OrderNo).Contains(t.No));
                var ddreItemIds = thisCn.Select(t=>t.ReItemListId).ToList();
                var thisReItemLists = reItemLists.Where(t=>ddreItemIds.Contains(t.Id));
                var thisItemIds = thisCn.Select(t=>t.ItemId);
                // Distinct areas and batch codes are comma-joined; an empty result is replaced by
                // "无" in the payload.
                var assistantArea = String.Join(",",thisPlans.Select(t=>t.AssistantArea).Distinct());
                var eTailerAddress = String.Join(",",thisPlans.Select(t=>t.F_evtatro_PIHAO).Distinct());
                //业务员
                var salesmans = thisPlans.Where(t=>t.Customer!=null).Select(t=>t.Customer.Salesman).Distinct();
                // An empty join of ERP bill numbers is sent as "0".
                var drFSieaNos = String.Join(",",thisReItemLists.Select(t=>t.ErpBillNo).Distinct());
                //查出发运箱List
                var listIds = thisReItemLists.Select(t=>t.DeliveryRePackingDetail.DeliveryRePackingListId);
                var thisLists = reLists.Where(t=>listIds.Contains(t.Id));
                //查出总重
                var details = thisReItemLists.Select(x=>x.DeliveryRePackingDetail).Distinct();
                decimal bubbleWeight = 0;
                details.ForEach(t=>{
                    // A missing carton spec or item adds 0 instead of failing.
                    bubbleWeight += boxs.FirstOrDefault(x=>x.Id==t.CartonPackSpecificationId)?.Item?.BubbleWeight ?? 0;
                });
                
                // Thrown inside the loop, so shipments handled in earlier iterations stay pushed
                // and saved.
                if (!thisPlans.Any())
                {
                    throw new ValidationException("找不到对应的发货通知单");
                }
                // Only the first plan supplies address, contact and remark fields; the other plans
                // only feed the joined attributes.
                var plan = thisPlans.First();
                // TotalItemWeight uses the sum of item list weights when the configured WeightFrom
                // is 0, and the bubble weight otherwise. RealAddress falls back to Address when
                // ETailerAddress is blank. MovementLine sums quantity and weight per item code and
                // name.
                var pushdata = new PushPayloadData
                {
                    //出运通知单# 由TMS系统生成
                    Xid = plan.No,
                    //客户
                    CustomerCode = thisShipping.Customer.Code,
                    //渠道（渠道名称）
                    CustomerName = thisShipping.Customer.Name,
                    //客户单号(SO)
                    Attribute1 = string.Join(",",thisShippingOrders.Select(t => t.SaleOrderNo).Distinct()),
                    //销售部门
                    Attribute2 = string.Join(",", thisPlans.Select(t => t.SalesDepartment).Distinct()),
                    //区域
                    Attribute3 =  string.IsNullOrEmpty(assistantArea)? "无":assistantArea,
                    //业务员
                    Attribute4 = string.Join(",",salesmans),
                    //商品批次
                    Attribute5 = string.IsNullOrEmpty(eTailerAddress)?"无":eTailerAddress,
                    //箱数
                    Attribute25 = 0m,
                    //处理代码
                    LineProcessCode = operation,
                    //提货备注
                    Remark = plan.DtlRemark,
                    //主订单备注
                    MainRemark = plan.Remark,
                    //初始地址
                    OriginAddress = originAddress.OriginAddress,
                    //省
                    Province = plan.Province,
                    //市
                    Municipality = plan.Municipality,
                    //县
                    District = plan.District,
                    //最终送货地址
                    RealAddress = string.IsNullOrWhiteSpace(plan.ETailerAddress?.Trim()) ? plan.Address : plan.ETailerAddress,
                    //联系人
                    Consignee = plan.Consignee,
                    //电话
                    ConsignerPhone = plan.ConsignerPhone,
                    //CyvivoE出库原因类型
                    BusinessNumber = string.IsNullOrEmpty(drFSieaNos)?"0":drFSieaNos,
                    //总重
                    PickupWeight = bubbleWeight,
                    //托盘重量
                    TotalItemWeight = (int)boxImpl.WeightFrom==0?thisReItemLists.Sum(t=>t.Weight):bubbleWeight,
                    //箱数
                    PickupCount = details.Count(),
                    //存货明细
                    MovementLine =
                        thisReItemLists.GroupBy(t=>new {t.ItemCode,t.ItemName}).Select(g=> new Movementline
                        {
                            ItemCount = g.Sum(x=>x.Qty),
                            Weight = g.Sum(x=>x.Weight),
                            ItemXid = g.Key.ItemCode,
                            ItemName = g.Key.ItemName
                        }).ToArray()
                };
                //发送json
                var data = PushToTMS(pushdata);
                //changestatus
                foreach(var list in thisLists)
                {
                    // The try is per list, so an exception while updating one list affects only
                    // that list.
                    try
                    {
                        // The same push result is applied to every packing list of this shipment.
                        if (data.Success)
                        {
                            list.State = DeliveryRePackingState.Submit;
                            list.UploadState = UploadState.Processed;
                            list.UploadDateTime = DateTime.Now;
                            // On success the upload state, time and request state are set, and any
                            // earlier message is cleared.
                            list.RequestState = UploadRequestState.Success;
                            list.ExMessage = "";
                        }
                        else
                        {
                            // On a rejected push the list still moves to Submit but is flagged
                            // Retry with the TMS message.
                            list.UploadState = UploadState.Retry;
                            list.State = DeliveryRePackingState.Submit;
                            list.ExMessage = data.Message;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // On an exception only the upload state and message are set; State keeps
                        // its previous value.
                        list.UploadState = UploadState.Retry;
                        list.ExMessage = ex.Message;
                    }
                    finally
                    {
                        // Saving in finally persists each list whether the update succeeded, was
                        // rejected or threw.
                        RepositoryFactory.Save(list);
                    }
                    
                }
            }
        }
    }
}
