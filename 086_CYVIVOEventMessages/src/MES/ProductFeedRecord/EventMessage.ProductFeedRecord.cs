using CYVIVO.Services;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.MES.ProductFeedRecord
{
    /// <summary>
    /// The fallback named here is internal and returns empty lists, never null.
    /// </summary>
    [Service(FallbackType = typeof(DefalitIProductFeedRecordInterface))]
    public interface IProductFeedRecord
    {
        /// <summary>
        /// 根据物料，批次查询投料
        /// </summary>
        /// <param name="itemCode"></param>
        /// <param name="lotCode"></param>
        /// <returns></returns>
        List<FeedRecordDetailData> GetFeedRecordDetailData(string itemCode, string lotCode);

        /// <summary>
        /// 根据工单Id获取投料信息到投料表
        /// </summary>
        /// <param name="woId"></param>
        /// <returns></returns>
        void CreateProductFeedRecord(double woId, List<string> snList);

        /// <summary>
        /// 根据首节点条码获取投料信息
        /// </summary>
        /// <param name="LabelNo"></param>
        /// <returns></returns>
        List<FeedRecordDetailData> GetFeedRecordDetail(List<string> LabelNo);
    }
}
