/*
 * Holds one pair of lot number and label number, the item type in the feed record query results.
 */
using System;

namespace CYVIVO.EventMessages.MES.ProductFeedRecord
{
    [Serializable]
    public class FeedRecordDetailData
    {
        /// <summary>
        /// 批次号
        /// </summary>
        public string LotNo { get; set; }

        /// <summary>
        /// 标签号
        /// </summary>
        public string LabelNo { get; set; }
    }
}
