/*
 * Holds the root record of a loading-supervision inspection. Its header fields are check number,
 * contract, customer, delivery number and quantity, container count, overall judgment, handling
 * mode, handler and document status. Each public property reads and writes through GetProperty or
 * SetProperty with its own static Property field. Two child collections, inspection details and
 * attachments, hang off the root. StorageInspectionConfig maps the record to its table and leaves
 * ForeignContainerQty without a column.
 */
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.QMS.StorageInspections
{
    /// <summary>
    /// 监装检验
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(StorageInspectionCriteria))]
    [EntityWithConfig(typeof(CommonConfigs.NoConfig), "监装检验单号配置项", "监装检验单号配置规则")]
    [Label("监装检验")]
    public class StorageInspection : DataEntity
    {
        #region 属性
        /// <summary>
        /// 检验单号
        /// </summary>
        [Label("检验单号")]
        public readonly static Property<string> CheckNoProperty = P<StorageInspection>.Register(e => e.CheckNo);
        /// <summary>
        /// The EntityWithConfig attribute links the class to a number configuration item, but
        /// nothing in this class assigns CheckNo.
        /// </summary>
        public string CheckNo 
        {
            get => GetProperty(CheckNoProperty);
            set => SetProperty(CheckNoProperty, value);
        }

        /// <summary>
        /// 合同号
        /// </summary>
        [Label("合同号")]
        public readonly static Property<string> ContractNoProperty = P<StorageInspection>.Register(e => e.ContractNo);
        public string ContractNo 
        {
            get => GetProperty(ContractNoProperty);
            set => SetProperty(ContractNoProperty, value);
        }

        /// <summary>
        /// 客户名称
        /// </summary>
        [Label("客户名称")]
        public readonly static Property<string> CustomerNameProperty = P<StorageInspection>.Register(e => e.CustomerName);
        public string CustomerName 
        {
            get => GetProperty(CustomerNameProperty);
            set => SetProperty(CustomerNameProperty, value);
        }

        /// <summary>
        /// 发货单
        /// </summary>
        [Label("发货单")]
        public readonly static Property<string> DeliveryNoProperty = P<StorageInspection>.Register(e => e.DeliveryNo);
        public string DeliveryNo 
        {
            get => GetProperty(DeliveryNoProperty);
            set => SetProperty(DeliveryNoProperty, value);
        }

        /// <summary>
        /// 发货数量
        /// </summary>
        [Label("发货数量")]
        public readonly static Property<decimal> DeliveryQtyProperty = P<StorageInspection>.Register(e => e.DeliveryQty);
        /// <summary>
        /// The quantity is a decimal, so fractional amounts are kept, and it is the only
        /// non-nullable value field besides the strings.
        /// </summary>
        public decimal DeliveryQty 
        {
            get => GetProperty(DeliveryQtyProperty);
            set => SetProperty(DeliveryQtyProperty, value);
        }

        /// <summary>
        /// 外贸货柜数量
        /// </summary>
        [Label("外贸货柜数量")]
        public readonly static Property<string> ForeignContainerQtyProperty = P<StorageInspection>.Register(e => e.ForeignContainerQty);
        /// <summary>
        /// This count is held as a string rather than a number. StorageInspectionConfig marks it
        /// DontMapColumn, so the value exists on the entity but is not written to the QMS_Stor_Ins
        /// table.
        /// </summary>
        public string ForeignContainerQty 
        {
            get => GetProperty(ForeignContainerQtyProperty);
            set => SetProperty(ForeignContainerQtyProperty, value);
        }

        /// <summary>
        /// 综合判定
        /// </summary>
        [Label("综合判定")]
        public readonly static Property<ResultJudgmentEnum?> ResultJudgmentProperty =
            P<StorageInspection>.Register(e => e.ResultJudgment);
        /// <summary>
        /// Nullable, so an inspection can exist with no overall judgment set.
        /// </summary>
        public ResultJudgmentEnum? ResultJudgment
        {
            get => GetProperty(ResultJudgmentProperty);
            set => SetProperty(ResultJudgmentProperty, value);
        }

        /// <summary>
        /// 处理方案
        /// </summary>
        [Label("处理方案")]
        public readonly static Property<ZENNOTIAProcessMode?> DealScenariosProperty =
            P<StorageInspection>.Register(e => e.DealScenarios);
        /// <summary>
        /// The handling mode uses the ZENNOTIAProcessMode enum from the base data and may also be
        /// left null.
        /// </summary>
        public ZENNOTIAProcessMode? DealScenarios
        {
            get => GetProperty(DealScenariosProperty);
            set => SetProperty(DealScenariosProperty, value);
        }

        /// <summary>
        /// 处理人
        /// </summary>
        [Label("处理人")]
        public readonly static Property<string> DealUsersProperty =
            P<StorageInspection>.Register(e => e.DealUsers);
        /// <summary>
        /// Handlers are kept in one string, and no format for several names is enforced here.
        /// </summary>
        public string DealUsers
        {
            get => GetProperty(DealUsersProperty);
            set => SetProperty(DealUsersProperty, value);
        }

        /// <summary>
        /// 单据状态
        /// </summary>
        [Label("单据状态")]
        public readonly static Property<InspectionStatusEnum?> InspectionStatusProperty = P<StorageInspection>.Register(e => e.InspectionStatus);
        public InspectionStatusEnum? InspectionStatus 
        {
            get => GetProperty(InspectionStatusProperty);
            set => SetProperty(InspectionStatusProperty, value);
        }

        /// <summary>
        /// 检验明细
        /// </summary>
        [Label("检验明细")]
        public readonly static ListProperty<EntityList<InspectionDetail>> InspectionDetailListProperty = P<StorageInspection>.RegisterList(e => e.InspectionDetailList);
        /// <summary>
        /// StorageInspectionListConfig maps these detail rows. With only a getter, callers change
        /// the returned list's contents rather than assign a new list.
        /// </summary>
        public EntityList<InspectionDetail> InspectionDetailList { get => GetLazyList(InspectionDetailListProperty); }

        /// <summary>
        /// 附件列表
        /// </summary>
        public readonly static ListProperty<EntityList<StorageInspectionAttachment>> AttachmentListProperty = P<StorageInspection>.RegisterList(e => e.AttachmentList);
        /// <summary>
        /// Attachment rows are StorageInspectionAttachment, whose discriminator is set in
        /// StorageInspectionAttachmentConfig, and this list also has no setter.
        /// </summary>
        public EntityList<StorageInspectionAttachment> AttachmentList { get => GetLazyList(AttachmentListProperty); }
        #endregion
    }
}
