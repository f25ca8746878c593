using CYVIVO.EventMessages.MES.ProductFeedRecord;
using CYVIVO.Services;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.MES.ProductFeedRecord
{
    /// <summary>
    /// DefalitIProductFeedRecordInterface is the fallback implementation.
    /// </summary>
    [Service(FallbackType = typeof(DefalitIProductFeedRecordInterface))]
    public interface IProductFeedRecord
    {
        /// <summary>
        /// 获取投料相关信息
        /// </summary>
        /// <param name="itemCode">料号</param>
        /// <param name="lotCode">lot</param>
        /// <returns></returns>
        List<FeedRecordDetailData> GetFeedRecordDetailData(string itemCode, string lotCode);


        /// <summary>
        /// Records feeding for every serial number in snList against the one work order.
        /// </summary>
        void CreateProductFeedRecord(double woId, List<string> snList);


        /// <summary>
        /// Looks up feed details by a list of label numbers instead of by item code and lot.
        /// </summary>
        List<FeedRecordDetailData> GetFeedRecordDetail(List<string> LabelNo);
    }
}
