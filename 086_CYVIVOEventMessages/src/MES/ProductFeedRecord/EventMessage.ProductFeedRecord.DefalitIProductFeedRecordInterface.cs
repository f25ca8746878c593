/*
 * Supplies the internal Service fallback for IProductFeedRecord: creating feed records does
 * nothing, and both queries answer with empty lists.
 */
using System.Collections.Generic;

namespace CYVIVO.EventMessages.MES.ProductFeedRecord
{
    internal class DefalitIProductFeedRecordInterface : IProductFeedRecord
    {
        /// <summary>
        /// 根据工单Id获取投料信息到投料表
        /// </summary>
        /// <param name="woId"></param>
        /// <returns></returns>
        public void CreateProductFeedRecord(double woId, List<string> snList)
        {
        }

        /// <summary>
        /// 根据首节点条码获取投料信息
        /// </summary>
        /// <param name="LabelNo"></param>
        /// <returns></returns>
        public List<FeedRecordDetailData> GetFeedRecordDetail(List<string> LabelNo)
        {
            // Builds a new empty list on every call, so callers never get null and can add to the
            // result without affecting later calls.
            return new List<FeedRecordDetailData>();
        }

        public List<FeedRecordDetailData> GetFeedRecordDetailData(string itemCode, string lotCode)
        {
            return new List<FeedRecordDetailData>();
        }
    }
}
