/*
 * Serializable container that groups production feeding details, equipment program details and
 * compulsory verification logs for display.
 */
using CYVIVO.Elec.Core.Solutions;
using CYVIVO.Elec.MES.FeedingLists.ViewModels;
using System;
using System.Collections.Generic;

namespace CYVIVO.Elec.MES.FeedingLists.Common
{
    [Serializable]
    public class ShowRecordInfo
    {
        /// <summary>
        /// All three lists start empty rather than null, so callers can add to them directly
        /// without checks.
        /// </summary>
        public ShowRecordInfo()
        {
            this.FeedingListDetailVms = new List<ProductFeedingListDetailViewModel>();
            this.ProgramDetailVms = new List<ProgramDetailViewModel>();
            this.VerifyLogVms = new List<CompulsoryVerificationLogViewModel>();
        }

        /// <summary>
        /// 生产备料列表
        /// </summary>
        public List<ProductFeedingListDetailViewModel> FeedingListDetailVms { get; set; }

        /// <summary>
        /// 设备进料列表
        /// </summary>
        public List<ProgramDetailViewModel> ProgramDetailVms { get; set; }

        /// <summary>
        /// 强制校验记录
        /// </summary>
        public List<CompulsoryVerificationLogViewModel> VerifyLogVms { get; set; }
    }
}
