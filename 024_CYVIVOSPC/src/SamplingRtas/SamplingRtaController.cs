/*
 * Domain service behind both sampling test criteria classes, plus two helpers that publish SPC
 * queue messages. Each query method rejects a null criteria and starts a query on its entity. It
 * then adds one condition for each filled criteria field and sorts by UpdateDate, newest first.
 * Finally it loads the page given by criteria.PagingInfo with view properties eager-loaded. The
 * two publish methods open an EventQueue for the given topic code and send the message typed as
 * the base SpcQueueData.
 */
using System;
using System.Linq;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Common.Queues;
using CYVIVO.SPC.Common;

namespace CYVIVO.SPC.SamplingRtas
{
    /// <summary>
    /// SamplingRta领域层服务通用类
    /// </summary>
    public class SamplingRtaController : DomainController
    {     
        /// <summary>
        /// 根据筛选条件获取SPC实时抽样（计数）测试数据表列表
        /// </summary>
        /// <param name="criteria">SPC实时抽样（计数）测试数据表查询条件</param>
        /// <returns>SPC实时抽样（计数）测试数据表列表</returns>
        public virtual EntityList<SamplingCountingRtaTest> GetSamplingCountingRtaTestConfigs(SamplingCountingRtaTestCriteria criteria)
        {
            // Both Fetch methods pass this, so a null argument can only come from a direct caller.
            if (criteria == null)
                throw new ArgumentNullException("criteria");

            // Conditions are added to this queryer one by one; a criteria with no filled fields
            // returns all rows, still paged.
            var queryer = DB.Query<SamplingCountingRtaTest>();

			// IsNotEmpty skips null and empty strings. Contains makes a substring match, so the
			// text "A1" matches ItemCode "A1" and "XA12" alike.
			if(criteria.ItemCode.IsNotEmpty())
				queryer.Where(p => p.ItemCode.Contains(criteria.ItemCode));
			if(criteria.SupplierCode.IsNotEmpty())
				queryer.Where(p => p.SupplierCode.Contains(criteria.SupplierCode));
			if(criteria.ItemName.IsNotEmpty())
				queryer.Where(p => p.ItemName.Contains(criteria.ItemName));
			if(criteria.UserCode.IsNotEmpty())
				queryer.Where(p => p.UserCode.Contains(criteria.UserCode));
			// Both bounds are inclusive. When only BeginValue is set, the range is open-ended, so
			// every record from that time onward is returned.
			if(criteria.CheckedTime.BeginValue.HasValue)
				queryer.Where(p => p.CheckedTime >= criteria.CheckedTime.BeginValue);
			if(criteria.CheckedTime.EndValue.HasValue)
				queryer.Where(p => p.CheckedTime <= criteria.CheckedTime.EndValue);


			// The rows are sorted before paging, so each page is a consecutive slice of the
			// newest-first order.
			queryer.OrderByDescending(p => p.UpdateDate);

            // PagingInfo comes from the criteria. LoadWithViewProperty eager-loads view properties
            // in the same call.
            var configs = queryer.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());

            return configs;
        }          
        /// <summary>
        /// 根据筛选条件获取SPC实时抽样测试数据表列表
        /// </summary>
        /// <param name="criteria">SPC实时抽样测试数据表查询条件</param>
        /// <returns>SPC实时抽样测试数据表列表</returns>
        public virtual EntityList<SamplingRtaTest> GetSamplingRtaTestConfigs(SamplingRtaTestCriteria criteria)
        {
            // Same sequence as the counting query, run against SamplingRtaTest and its criteria; a
            // change to one method usually belongs in both.
            if (criteria == null)
                throw new ArgumentNullException("criteria");

            var queryer = DB.Query<SamplingRtaTest>();

			if(criteria.ItemCode.IsNotEmpty())
				queryer.Where(p => p.ItemCode.Contains(criteria.ItemCode));
			if(criteria.SupplierCode.IsNotEmpty())
				queryer.Where(p => p.SupplierCode.Contains(criteria.SupplierCode));
			if(criteria.ItemName.IsNotEmpty())
				queryer.Where(p => p.ItemName.Contains(criteria.ItemName));
			if(criteria.UserCode.IsNotEmpty())
				queryer.Where(p => p.UserCode.Contains(criteria.UserCode));
			if(criteria.CheckedTime.BeginValue.HasValue)
				queryer.Where(p => p.CheckedTime >= criteria.CheckedTime.BeginValue);
			if(criteria.CheckedTime.EndValue.HasValue)
				queryer.Where(p => p.CheckedTime <= criteria.CheckedTime.EndValue);


			queryer.OrderByDescending(p => p.UpdateDate);

            var configs = queryer.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());

            return configs;
        }


        /// <summary>
        /// 发布SPC相关持续性队列消息
        /// </summary>
        /// <param name="spcdataqueue">队列数据</param>
        /// <param name="queueTopicCode">队列类型</param>
        public virtual void PublishQueueDataContinuous(SpcQueueDataContinuous spcdataqueue, string queueTopicCode)
        {
            // A new EventQueue is built for each call from the topic code. The message is
            // published as SpcQueueData, so subscribers on that topic get the base type.
            EventQueue equeue = new EventQueue(queueTopicCode);
            equeue.Publish<SpcQueueData>(spcdataqueue);
        }
        /// <summary>
        /// 发布SPC相关计数队列消息
        /// </summary>
        /// <param name="spcdataqueue">队列数据</param>
        /// <param name="queueTopicCode">队列类型</param>
        public virtual void PublishQueueDataCount(SpcQueueDataCount spcdataqueue, string queueTopicCode)
        {
            // Same publish path as the continuous method, so both message kinds go through one
            // typed Publish; queueTopicCode alone picks the target queue.
            EventQueue equeue = new EventQueue(queueTopicCode);
            equeue.Publish<SpcQueueData>(spcdataqueue);
        }
    }
}
