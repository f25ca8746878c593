/*
 * Holds the filter values for a search over lawn quality-exception records and hands itself to a
 * controller to run that search. Each filter is a public static descriptor registered through
 * P<LawnCriteria>, paired with an instance property. That property's getter and setter only
 * forward to the base Criteria storage through the descriptor, so no backing field exists here.
 * The machine filter is stored as a reference pair: a nullable id descriptor and an entity
 * descriptor registered against it. Fetch resolves LawnController from AppRuntime.Service and
 * returns whatever EntityList its QueryData builds from this object.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ProductIntfc;
using System.Linq.Expressions;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;
using CYVIVO.Core;
using CYVIVO.EventMessages;
namespace CYVIVO.QMS.QualityExceptions.Lawns
{
    /// <summary>
    /// 质量异常清单-草坪查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("质量异常清单-草坪查询实体")]
    public class LawnCriteria : Criteria
    {
        #region Property

        /// <summary>
        /// 通知单号属性
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<string> NoticeNoProperty = P<LawnCriteria>.Register(e => e.NoticeNo);

        /// <summary>
        /// 合同号
        /// </summary> 
        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<LawnCriteria>.Register(e => e.ContractNo);

        /// <summary>
        /// 客户名称属性
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<LawnCriteria>.Register(e => e.CustomerName);

        /// <summary>
        /// 缺陷代码描述属性
        /// </summary>
        [Label("缺陷代码描述")]
        public static readonly Property<string> JoinDefectCodeDescriptionsProperty = P<LawnCriteria>.Register(e => e.JoinDefectCodeDescriptions);

        /// <summary>
        /// 缺陷分类描述属性
        /// </summary>
        [Label("缺陷分类描述")]
        public static readonly Property<string> JoinCategoryDescProperty = P<LawnCriteria>.Register(e => e.JoinCategoryDesc);

        /// <summary>
        /// 处理方案
        /// </summary> 
        [Label("处理方案")]
        public static readonly Property<ZENNOTIAProcessMode?> SolutionTypeProperty = P<LawnCriteria>.Register(e => e.SolutionType);

        /// <summary>
        /// 返工开始日期属性
        /// </summary>
        [Label("返工开始日期")]
        public static readonly Property<DateRange> ReworkStartProperty = P<LawnCriteria>.Register(e => e.ReworkStart);

        /// <summary>
        /// 返工结束日期属性
        /// </summary>
        [Label("返工结束日期")]
        public static readonly Property<DateRange> ReworkEndProperty = P<LawnCriteria>.Register(e => e.ReworkEnd);

        /// <summary>
        /// 来源属性
        /// </summary>
        [Label("来源")]
        public static readonly Property<LawmSource?> LawmSourceProperty = P<LawnCriteria>.Register(e => e.LawmSource);
            
        /// <summary>
        /// 机台主键标识
        /// </summary>
        [Label("机台")]
        public static readonly IRefIdProperty ResourceIdProperty = P<LawnCriteria>.RegisterRefId(e => e.ResourceId, ReferenceType.LoadWithEntity);
        /// <summary>
        /// 机台属性
        /// </summary> 
        public static readonly RefEntityProperty<WipResource> ResourceProperty = P<LawnCriteria>.RegisterRef(e => e.Resource, ResourceIdProperty);

        /// <summary>
        /// 产品名称属性
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ItemNameProperty = P<LawnCriteria>.Register(e => e.ItemName);

        /// <summary>
        /// 草丝名称属性
        /// </summary>
        [Label("草丝名称")]
        public static readonly Property<string> SilkNameProperty = P<LawnCriteria>.Register(e => e.SilkName);

        /// <summary>
        /// 创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<LawnCriteria>.Register(e => e.CreateDate);

        /// <summary>
        /// 非零待处理数
        /// </summary> 
        [Label("非零待处理数")]
        public static readonly Property<YesNo> NoProcessingProperty = P<LawnCriteria>.Register(e => e.NoProcessing);

        /// <summary>
        /// 非零待复判数:草坪
        /// </summary>
        [Label("非零待复判数")]
        public static readonly Property<YesNo> NoReviewingProperty = P<LawnCriteria>.Register(e => e.NoReviewing);
            
        /// <summary>
        /// 修改时间
        /// </summary>
        [Label("修改时间")]
        public static readonly Property<DateRange> UpdateDateProperty = P<LawnCriteria>.Register(e => e.UpdateDate);

        #endregion Property

        /// <summary>
        /// 通知单号
        /// </summary>
        public string NoticeNo
        {
            // The getter and setter must both use NoticeNoProperty, because that descriptor is the
            // storage key. A value written under one descriptor is not read back under another.
            get { return GetProperty(NoticeNoProperty); }
            set { SetProperty(NoticeNoProperty, value); }
        }

        /// <summary>
        /// 合同号
        /// </summary>
        public string ContractNo
        {
            // Follows the same forwarding pattern as NoticeNo. The Register lambda e =>
            // e.ContractNo ties this accessor to ContractNoProperty by name, so the compiler
            // checks a rename.
            get { return GetProperty(ContractNoProperty); }
            set { SetProperty(ContractNoProperty, value); }
        }

        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName
        {
            // The customer name is kept as plain text. Nothing in this class checks or trims it
            // before Fetch passes the whole object on.
            get { return GetProperty(CustomerNameProperty); }
            set { SetProperty(CustomerNameProperty, value); }
        }

        /// <summary>
        /// 缺陷代码描述
        /// </summary>
        public string JoinDefectCodeDescriptions
        {
            // The defect-code description filter is a single string. Several descriptions can only
            // arrive here as one piece of text.
            get { return GetProperty(JoinDefectCodeDescriptionsProperty); }
            set { SetProperty(JoinDefectCodeDescriptionsProperty, value); }
        }

        /// <summary>
        /// 缺陷分类描述
        /// </summary>
        public string JoinCategoryDesc
        {
            // The defect-category description filter is likewise a single string, stored under
            // JoinCategoryDescProperty.
            get { return GetProperty(JoinCategoryDescProperty); }
            set { SetProperty(JoinCategoryDescProperty, value); }
        }

        /// <summary>
        /// 处理方案CCG_PROCESS_MODE
        /// </summary>
        public ZENNOTIAProcessMode? SolutionType
        {
            // SolutionType is nullable so that a null value can stand for no handling-plan choice,
            // as distinct from any one ZENNOTIAProcessMode value.
            get { return GetProperty(SolutionTypeProperty); }
            // The setter writes through the same descriptor the getter reads, so assigning null
            // clears the stored choice.
            set { SetProperty(SolutionTypeProperty, value); }
        }

        /// <summary>
        /// 返工开始日期
        /// </summary>
        public DateRange ReworkStart
        {
            // ReworkStart and ReworkEnd are each a DateRange rather than the two ends of one
            // range. Each rework date can therefore be filtered by its own span.
            get { return GetProperty(ReworkStartProperty); }
            set { SetProperty(ReworkStartProperty, value); }
        }

        /// <summary>
        /// 返工结束日期
        /// </summary>
        public DateRange ReworkEnd
        {
            // This range applies to the rework end date only. It is independent of the ReworkStart
            // range above.
            get { return GetProperty(ReworkEndProperty); }
            set { SetProperty(ReworkEndProperty, value); }
        }

        /// <summary>
        /// 来源
        /// </summary>
        public LawmSource? LawmSource
        {
            // The property shares its name with the enum type LawmSource. It is nullable like
            // SolutionType, so null is kept apart from every source value.
            get { return GetProperty(LawmSourceProperty); }
            set { SetProperty(LawmSourceProperty, value); }
        }

        /// <summary>
        /// 机台主键标识
        /// </summary>
        public double? ResourceId
        {
            // The id is read through the reference-id API rather than GetProperty and cast to
            // double?. It is null when no machine id is set.
            get { return (double?)GetRefNullableId(ResourceIdProperty); }
            // Writing the id goes through ResourceIdProperty, the descriptor that ResourceProperty
            // was registered against. The id and the Resource entity therefore describe one
            // reference.
            set { SetRefNullableId(ResourceIdProperty, value); }
        }
        /// <summary>
        /// 机台
        /// </summary>
        public WipResource Resource
        {
            // The entity is read through ResourceProperty, which is bound to ResourceIdProperty.
            // It refers to the same machine as ResourceId rather than holding a separate value.
            get { return GetRefEntity(ResourceProperty); }
            set { SetRefEntity(ResourceProperty, value); }
        }

        /// <summary>
        /// 产品名称
        /// </summary>
        public string ItemName
        {
            // The product name filter is a plain string under ItemNameProperty.
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 草丝名称
        /// </summary>
        public string SilkName
        {
            // The grass-fibre name filter is a plain string under SilkNameProperty.
            get { return GetProperty(SilkNameProperty); }
            set { SetProperty(SilkNameProperty, value); }
        }

        /// <summary>
        /// 创建时间
        /// </summary> 
        public DateRange CreateDate
        {
            // The creation time is filtered as a DateRange, so a span is given rather than a
            // single instant.
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// 非零待处理数
        /// </summary>
        public YesNo NoProcessing
        {
            // NoProcessing is a non-nullable YesNo. Unlike SolutionType, it has no null state
            // beyond YesNo's own values.
            get { return GetProperty(NoProcessingProperty); }
            set { SetProperty(NoProcessingProperty, value); }
        }

        /// <summary>
        /// 非零待复判数:草坪
        /// </summary>
        public YesNo NoReviewing
        {
            // NoReviewing is also a non-nullable YesNo, stored under its own descriptor and
            // independent of NoProcessing.
            get { return GetProperty(NoReviewingProperty); }
            set { SetProperty(NoReviewingProperty, value); }
        }

        /// <summary>
        /// 修改时间
        /// </summary> 
        public DateRange UpdateDate
        {
            // The modification time is filtered as a DateRange, separate from CreateDate.
            get { return GetProperty(UpdateDateProperty); }
            set { SetProperty(UpdateDateProperty, value); }
        }

        /// <summary>
        /// 记录查询
        /// </summary>
        /// <returns></returns>
        protected override EntityList Fetch()
        {
            // The controller is resolved from AppRuntime.Service on each call, and this whole
            // criteria object is passed to QueryData. Its EntityList is returned unchanged as the
            // result of this Criteria override.
            return AppRuntime.Service.Resolve<LawnController>().QueryData(this);
        }
	}
}
