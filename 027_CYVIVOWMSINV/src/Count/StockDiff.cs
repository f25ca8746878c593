/*
 * Declares the stock-count difference record as a root data entity. It holds a number, a count
 * month, a state, upload and audit times, and two child lists: attachments and detail lines. Each
 * value is registered as a static property and read or written through GetProperty/SetProperty, so
 * the public members are thin wrappers over the entity's property store. StockDiffCriteria is
 * named as its condition query type, and StockDiffController consumes it to search records.
 */
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Data;

namespace CYVIVO.WMS.INV.Count
{
    [Serializable]
    [RootEntity]
    [Label("盘点差异记录")]
    [EntityWithConfig(typeof(NoConfig))]
    [ConditionQueryType(typeof(StockDiffCriteria))]
    public class StockDiff : DataEntity
    {
        /// <summary>
        /// 单据编号
        /// </summary>
        [Label("单号")]
        public static readonly Property<string> NoProperty = P<StockDiff>.Register(e => e.No);
        public string No
        {
            get { return this.GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 盘点月份
        /// </summary>
        [Label("盘点月份")]
        public static readonly Property<DateTime?> StockDateProperty = P<StockDiff>.Register(e => e.StockDate);
        /// <summary>
        /// This is nullable. The controller's month filter compares it against the first day of a
        /// month and the first day of the next, so only the year and month matter when searching.
        /// </summary>
        public DateTime? StockDate
        {
            get { return this.GetProperty(StockDateProperty); }
            set { this.SetProperty(StockDateProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<StockDiffState> StockDiffStateProperty = P<StockDiff>.Register(e => e.StockDiffState);
        /// <summary>
        /// StockDiffController.StockDiffSendOA sets this to Upload with a direct database update
        /// rather than through this setter.
        /// </summary>
        public StockDiffState StockDiffState
        {
            get { return this.GetProperty(StockDiffStateProperty); }
            set { this.SetProperty(StockDiffStateProperty, value); }
        }

        /// <summary>
        /// 上传日期
        /// </summary>
        [Label("上传时间")]
        public static readonly Property<DateTime?> UploadDateProperty = P<StockDiff>.Register(e => e.UploadDate);
        /// <summary>
        /// The same update in StockDiffSendOA writes DateTime.Now here once the file has been sent.
        /// </summary>
        public DateTime? UploadDate
        {
            get { return this.GetProperty(UploadDateProperty); }
            set { this.SetProperty(UploadDateProperty, value); }
        }

        /// <summary>
        /// 审核时间
        /// </summary>
        [Label("审核时间")]
        public static readonly Property<DateTime?> AuditDateProperty = P<StockDiff>.Register(e => e.AuditDate);
        public DateTime? AuditDate
        {
            get { return this.GetProperty(AuditDateProperty); }
            set { this.SetProperty(AuditDateProperty, value); }
        }

        /// <summary>
        /// 附件列表
        /// </summary>
        [Label("附件")]
        public static readonly ListProperty<EntityList<StockDiffAttachment>> AttachmentListProperty = P<StockDiff>.RegisterList(e => e.AttachmentList);
        public EntityList<StockDiffAttachment> AttachmentList
        {
            get
            {
                // The list comes from GetLazyList instead of being stored on the entity. Its items
                // are StockDiffAttachment rows, which are mapped with a discriminator named after
                // StockDiff.
                return this.GetLazyList(AttachmentListProperty);
            }
        }

        /// <summary>
        /// 盘点差异记录明细列表
        /// </summary>
        [Label("盘点差异记录明细")]
        public static readonly ListProperty<EntityList<StockDiffDetail>> StockDiffDetailListProperty = P<StockDiff>.RegisterList(e => e.StockDiffDetailList);
        public EntityList<StockDiffDetail> StockDiffDetailList
        {
            get
            {
                // The detail lines carry the source number, item and warehouse that the
                // controller's Exists filters search on.
                return this.GetLazyList(StockDiffDetailListProperty);
            }
        }
    }
}
