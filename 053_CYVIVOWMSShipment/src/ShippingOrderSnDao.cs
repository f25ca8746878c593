/*
 * Reads, counts, bulk-updates and deletes shipping order serial number rows, filtering by shipping
 * order, order detail, assign id, row id or serial text. Large id lists are queried in batches,
 * either in explicit groups of 1000 or through SplitContains and SplitDataExecute, and the results
 * are merged into one list or count. The paged lookup by order also fills each row's ProduceLot
 * from packing labels fetched by serial number. Deletion checks the UnPickConfig setting to refuse
 * packed but unshipped serials, then saves the deletion and passes the removed rows to
 * ShippingOrderController. SoSnBaseData and DeliverySnData carry projected columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Common;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.WMS.Shipment.Shipment.Configs;
using CYVIVO.WMS.Interfaces;

namespace CYVIVO.WMS.Shipment
{
    public  class ShippingOrderSnDao :BaseDao<ShippingOrderSn>
    {
        /// <summary>
        /// Counts rows matching both the order id and the assign id; GetShippingOrderSnList returns
        /// the rows for the same filter.
        /// </summary>
        public virtual int GetShippingOrderSnListCount(double shippingOrderId,string assignId)
        {
            return
                Query().Where(p => p.ShippingOrderId == shippingOrderId && p.AssignId == assignId).Count();
        }

        public virtual int GetShippingOrderSnListCount(double soDtlId)
        {
            return Query().Where(p => p.ShippingOrderDetailId == soDtlId).Count();
        }

        /// <summary>
        /// 基于序列号获取发货明细
        /// </summary>
        /// <param name="sns"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrderSn> GetShippingOrderSns(List<string> sns)
        {
            // All serials go into one Contains filter without batching, unlike the id-list methods
            // below.
            var t = Query().Where(p => sns.Contains(p.SN));
            return t.ToList();
        }

        public virtual EntityList<ShippingOrderSn> GetShippingOrderSn(double shippingOrderId,PagingInfo pagInfo, IList<OrderInfo> orderInfos = null)
        {
            // The detail and its item are eager-loaded along with the view properties, so the
            // returned rows can be read without further loads.
            EagerLoadOptions elo = new EagerLoadOptions();
            elo.LoadWith(ShippingOrderSn.ShippingOrderDetailProperty);
            elo.LoadWith(ShippingOrderDetailBase.ItemProperty);
            elo.LoadWithViewProperty();

            // Without paging, a first page of 50000 rows is requested together with a total count,
            // so in most cases the whole order is read in one call.
            if (pagInfo == null)
            {
                pagInfo = new PagingInfo(1, 50000);
                pagInfo.IsNeedCount = true;
            }

            var data= Query()
              .Where(p => p.ShippingOrderId == shippingOrderId).OrderBy(orderInfos)
              .ToList(pagInfo, elo);
            // Labels are fetched once for all serials on the page. Each row then takes the
            // ProductBatch of the first label whose No equals its SN, or null when no label
            // matches.
            List<string> sns = data.Select(TempN => TempN.SN).ToList();
            var labels = AppRuntime.Service.Resolve<PackingLabelController>().GetLabels(sns);
            foreach (var item in data)
            {
                var label = labels.Where(TempN => TempN.No == item.SN).FirstOrDefault();
                item.ProduceLot = label?.ProductBatch;
            }
            return data;
        }

        /// <summary>
        /// 按序列号取发运序列号，给了状态时只取发运单为该状态的
        /// </summary>
        public virtual ShippingOrderSn GetShippingOrderSn(string sn, ShippingOrderState? orderState = null, EagerLoadOptions elo = null)
        {
            // Matches on serial text only, so if several orders hold the same serial,
            // FirstOrDefault returns just one of those rows.
            var query = Query().Where(p => p.SN == sn);
            if (orderState.HasValue)
            {
                var state = orderState.Value;
                query.Where(p => p.ShippingOrder.OrderState == state);
            }
            return query.FirstOrDefault(elo);
        }

        public virtual ShippingOrderSn GetShippingOrderSnData(double shippingOrderId, string sn, EagerLoadOptions elo = null)
        {
            return Query().Where(p => p.ShippingOrderId == shippingOrderId && p.SN == sn).FirstOrDefault(elo);
        }

        public virtual EntityList<ShippingOrderSn> GetShippingOrderSns(List<double> soIdList, EagerLoadOptions elo)
        {

            EntityList<ShippingOrderSn> result = new EntityList<ShippingOrderSn>();
            // Ids are queried in groups of 1000 and the results are appended in order. For
            // example, 2500 ids give Ceiling(2.5) = 3 queries covering positions 0–999, 1000–1999
            // and 2000–2499. An empty list runs no query and returns an empty list, and ids are
            // not deduplicated here.
            for(int i = 0; i < Math.Ceiling((double)soIdList.Count /1000 ); i++)
            {
                var temp = Query().Where(p => soIdList.Skip(i * 1000).Take(1000).Contains(p.ShippingOrderId));
                result.AddRange(temp.ToList(null, elo));
            }
            return result;
        }

        /// <summary>
        /// 通过标识获取序列号
        /// </summary>
        /// <param name="snIdList"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrderSn> GetShippingOrderSnDatas(List<double> snIdList, EagerLoadOptions elo)
        {
            EntityList<ShippingOrderSn> result = new EntityList<ShippingOrderSn>();
            // Uses the same 1000-per-query batching as above, but matches against the row Id.
            for (int i = 0; i < Math.Ceiling((double)snIdList.Count / 1000); i++)
            {
                var temp = Query().Where(p => snIdList.Skip(i * 1000).Take(1000).Contains(p.Id));
                result.AddRange(temp.ToList(null, elo));
            }
            return result;
        }

        public virtual EntityList<ShippingOrderSn> GetShippingOrderSnByDetail(List<double> shippingOrderDetailIdList,PagingInfo pagingInfo = null,EagerLoadOptions elo = null)
        {
            // Ids are deduplicated before SplitContains. The same paging info is passed to every
            // batch query, so it applies to each batch rather than to the combined result.
            return shippingOrderDetailIdList
                 .Distinct()
                 .SplitContains(soDtlIds =>
                 {
                     return Query()
                         .Where(p => soDtlIds.Contains(p.ShippingOrderDetailId))
                         .ToList(pagingInfo, elo);
                 });
        }
        public virtual EntityList<ShippingOrderSn> GetShippingOrderSnList(double shippingOrderId, string assignId, EagerLoadOptions elo = null)
        {
            return Query().Where(p => p.ShippingOrderId == shippingOrderId && p.AssignId == assignId).ToList(null,elo);
        }
        /// <summary>
        /// 基于多个配码获取序列号
        /// </summary>
        /// <param name="shippingOrderId">发货订单Id</param>
        /// <param name="assignIds">配码Id</param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrderSn> GetShippingOrderSnListByAssigns(double shippingOrderId, List<string> assignIds, EagerLoadOptions elo = null)
        {
           // Assign ids are deduplicated and split by SplitContains. Each batch query keeps the
           // single order id filter; here assignId is a group of ids, not one id.
           return assignIds.Distinct().SplitContains(assignId => Query().Where(p => p.ShippingOrderId == shippingOrderId
                            && assignId.Contains(p.AssignId)).ToList(null, elo));

        }
        public virtual IList<SoSnBaseData> GetGetSoSnBaseDatas(double shippingOrderId, string assignId)
        {
            // Only SN and Qty are selected and mapped onto SoSnBaseData, so no full entity is
            // loaded.
            return Query().Where(p => p.ShippingOrderId == shippingOrderId && p.AssignId == assignId)
                   .Select(p => new { SN = p.SN, Qty = p.Qty })
                   .ToList<SoSnBaseData>();
        }
        public virtual IList<DeliverySnData> GetDeliverySnDatas(List<double> soIds)
        {
            // Projects the delivery columns and stores the row Id as SnId; all soIds go into one
            // Contains filter without batching.
            return Query().Where(p => soIds.Contains(p.ShippingOrderId))
                     .Select(p => new
                     {
                         SN = p.SN,
                         ShippingOrderDetailId = p.ShippingOrderDetailId,
                         Qty = p.Qty,
                         SnId = p.Id,
                         AssignId = p.AssignId,
                         IsShipment = p.IsShipment,
                         ShippingOrderId = p.ShippingOrderId
                     }).ToList<DeliverySnData>();
        }
        public virtual IList<string> GetShippingOrderSnNos(List<double> soIds)
        {
            return Query().Where(p => soIds.Contains(p.ShippingOrderId)).Select(p=>p.SN).ToList<string>();
        }

        public virtual IList<string> GetShippingOrderSnNosByDtlIds(List<double> dtlIds)
        {
            return Query().Where(p => dtlIds.Contains(p.ShippingOrderDetailId)).Select(p => p.SN).ToList<string>();

        }
        public virtual void CheckIsExistShippingOrderSn(double soId, string sn)
        {
           // Throws when this order already holds this serial; a count of zero returns without
           // doing anything.
           var count= Query().Where(p => p.ShippingOrderId == soId && p.SN == sn).Count();
            if (count > 0)
                throw new ValidationException("发运订单序列号已经存在[{0}],不允许重复".L10nFormat(sn));

        }

        /// <summary>
        /// 通过标签批量更新-1000个批次
        /// </summary>
        /// <param name="labelNos"></param>
        /// <param name="updateAction"></param>
        /// <returns></returns>
        public virtual int UpdateShippingOrderSns(List<string> labelNos, Action<IEntityUpdate<ShippingOrderSn>> updateAction)
        {
            int count = 0;
            // SplitDataExecute hands out groups of labels. For each group a fresh update is built,
            // updateAction sets its columns, and only rows whose SN is in the group are updated.
            // The affected counts are summed across groups into the return value.
            labelNos.SplitDataExecute(labels => {
               var upate= DB.Update<ShippingOrderSn>();
                updateAction?.Invoke(upate);
               count += upate.Where(p => labels.Contains(p.SN)).Execute();
            });
            return count;

        }


        public virtual void DeleteShippingOrderSns(List<double> snIds)
        {
            // The config is read once before batching, so every batch is judged by the same rule.
            var config = CYVIVO.Common.Configs.ConfigService.GetConfig(new UnPickConfig());
            snIds.SplitDataExecute(sons =>
            {
                EntityList<ShippingOrderSn> tobeDeletes;
                // In Between mode every row is checked, and any serial that is packed for delivery
                // but not shipped rejects the whole batch.
                if (config.ReferceSaleType == ReferceSaleType.Between)
                {
                    tobeDeletes = DB.Query<ShippingOrderSn>(null)
                       .Where(t => sons.Contains(t.Id))
                       .ToList();
                    if (tobeDeletes.Any(t => t.IsDeliveryPacking && !t.IsShipment))
                        throw new ValidationException("已经装箱的序列号不能反拣和取消。");
                }
                else
                {
                    tobeDeletes = DB.Query<ShippingOrderSn>(null)
                       .Where(t => sons.Contains(t.Id))
                       .ToList(null, new EagerLoadOptions().LoadWith(ShippingOrderSn.ShippingOrderProperty));
                    // Otherwise the order is eager-loaded. The check then rejects only packed,
                    // unshipped serials whose order's SalesDepartment equals the department name
                    // chosen by the mode: Domestic or the other one.
                    var saleDepar = config.ReferceSaleType == ReferceSaleType.Domestic ? "国内销售部" : "国际销售部";
                    if (tobeDeletes.Any(t => t.IsDeliveryPacking && !t.IsShipment && t.ShippingOrder.SalesDepartment == saleDepar))
                        throw new ValidationException("已经装箱的序列号不能反拣和取消。");
                }
                // Rows are marked Deleted and saved, and the same rows are then passed to
                // ShippingOrderController. A rejected batch throws before this point and saves
                // nothing, but batches processed earlier have already been saved.
                tobeDeletes.ForEach(t => t.PersistenceStatus = PersistenceStatus.Deleted);
                RepositoryFactory.Save(tobeDeletes);
                AppRuntime.Service.Resolve<ShippingOrderController>().UnPickSetShippingInCnByShippingOrderSns(tobeDeletes);
            });

        }

        /// <summary>
        /// 通过发货订行状态获取发货序
        /// </summary>
        /// <param name="dtlIds"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrderSn> GetShippingOrderShipSns(List<double> dtlIds, EagerLoadOptions elo)
        {
            // Only rows flagged IsShipment are returned for the given details.
            return Query().Where(p => dtlIds.Contains(p.ShippingOrderDetailId) && p.IsShipment).ToList(null , elo);
        }


    }
    /// <summary>
    /// Holds the SN and Qty pair filled by the GetGetSoSnBaseDatas projection.
    /// </summary>
    [Serializable]
    public class SoSnBaseData
    {
        public string SN { get; set; }
        public decimal Qty { get; set; }
    }
    /// <summary>
    /// Adds the order id, detail id, row id, assign id and shipment flag to SN and Qty, all filled
    /// by GetDeliverySnDatas.
    /// </summary>
    [Serializable]
    public class DeliverySnData : SoSnBaseData
    {
        public double ShippingOrderId { get; set; }
        public double ShippingOrderDetailId { get; set; }
        public double SnId { get; set; }
        public string AssignId { get; set; }
        public bool IsShipment { get; set; }
    }

}
