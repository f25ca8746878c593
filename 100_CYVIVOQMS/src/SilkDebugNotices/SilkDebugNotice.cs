/*
 * Defines the silk debug notice, a root entity built on DebugNoticeBase. It stores links to a work
 * order and an item, the silk model, the color master batch, a begin time and three day counts.
 * Read-only view properties pull text across references such as WorkOrder.No, Item.Code and the
 * inherited Inspector and Factory. Child rows hang off the notice as two lists, detail progress
 * and attachments, and Details hands the detail list to code written against the base class.
 * SilkDebugNoticeConfig maps everything to QMS_Silk_Debug, widens five inherited text columns and
 * adds DebugNo rules on top of the base validations.
 */
using System;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.DebugNotices;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Items;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.QMS.SilkDebugNotices
{
    /// <summary>
    /// Marks this as a root entity whose condition queries use SilkDebugNoticeCriteria. It is
    /// displayed by DebugNo and tied to the NoConfig number configuration under the two
    /// configuration labels given.
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(SilkDebugNoticeCriteria))]
    [Label("异常调试通知单-草丝")]
    [EntityWithConfig(typeof(CommonConfigs.NoConfig), "草丝异常调试通知单号配置项", "草丝异常调试通知单号配置规则")]
    [DisplayMember("DebugNo")]
    public class SilkDebugNotice : DebugNoticeBase
    {
        #region 
        /// <summary>
        /// Nullable id of the linked work order, where null means no work order is set.
        /// WorkOrderProperty below is registered on this id, and WorkOrderNo reads its No through
        /// that reference.
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<SilkDebugNotice>
            .RegisterRefId(e => e.WorkOrderId, ReferenceType.Normal);
        public double? WorkOrderId
        {
            get { return GetRefNullableId(WorkOrderIdProperty); }
            set { SetRefNullableId(WorkOrderIdProperty, value); }
        }


        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty
            = P<SilkDebugNotice>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }


        [Label("草丝型号")]
        public static readonly Property<string> SilkModelProperty = P<SilkDebugNotice>
          .Register(e => e.SilkModel);
        public string SilkModel
        {
            get { return GetProperty(SilkModelProperty); }
            set { SetProperty(SilkModelProperty, value); }
        }

        /// <summary>
        /// Nullable id of the linked item. ItemProperty is registered on it, and ItemCode, ItemName
        /// and SilkColor all read their values through that Item reference.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<SilkDebugNotice>
            .RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        public double? ItemId
        {
            get { return GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }

        [Label("物料")]
        public static readonly RefEntityProperty<Item> ItemProperty
            = P<SilkDebugNotice>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        [Label("色母号")]
        public static readonly Property<string> ColorMasterBatchProperty = P<SilkDebugNotice>
          .Register(e => e.ColorMasterBatch);
        public string ColorMasterBatch
        {
            get { return GetProperty(ColorMasterBatchProperty); }
            set { SetProperty(ColorMasterBatchProperty, value); }
        }

        /// <summary>
        /// Registered as a view over WorkOrder.No, and only a getter is exposed.
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<SilkDebugNotice>
            .RegisterView(e => e.WorkOrderNo, p => p.WorkOrder.No);
        public string WorkOrderNo
        {
            get { return GetProperty(WorkOrderNoProperty); }
        }

        [Label("批次号")]
        public static readonly Property<string> ProductBatchProperty = P<SilkDebugNotice>
            .RegisterView(e => e.ProductBatch, p => p.ProductionNote.ProductBatch);
        public string ProductBatch
        {
            get { return GetProperty(ProductBatchProperty); }
        }

        [Label("检验员")]
        public static readonly Property<string> InspectorNameProperty = P<SilkDebugNotice>
            .RegisterView(e => e.InspectorName, p => p.Inspector.Name);
        public string InspectorName
        {
            get { return GetProperty(InspectorNameProperty); }
        }

        /// <summary>
        /// Reads Factory.Name, where Factory comes from the base class; the property name is
        /// spelled as it stands.
        /// </summary>
        [Label("工厂")]
        public static readonly Property<string> FacotryNameProperty = P<SilkDebugNotice>
            .RegisterView(e => e.FacotryName, p => p.Factory.Name);
        public string FacotryName
        {
            get { return GetProperty(FacotryNameProperty); }
        }

        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<SilkDebugNotice>
            .RegisterView(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            // Unlike WorkOrderNo or SilkColor, this view property also accepts writes through
            // SetProperty; ItemName does the same.
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<SilkDebugNotice>
            .RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// Not stored on the notice itself; the value is taken from the linked Item's Color.
        /// </summary>
        [Label("草丝颜色")]
        public static readonly Property<string> SilkColorProperty = P<SilkDebugNotice>
            .RegisterView(e => e.SilkColor, p => p.Item.Color);
        public string SilkColor
        {
            get { return GetProperty(SilkColorProperty); }
        }

        #endregion

        #region 导航属性
        /// <summary>
        /// 调机进度
        /// </summary>
        [Label("调机进度")]
        public static readonly ListProperty<EntityList<SilkDebugNoticeDetail>> DetailListProperty = P<SilkDebugNotice>
            .RegisterList(e => e.DetailList);
        public EntityList<SilkDebugNoticeDetail> DetailList
        {
            get { return GetLazyList(DetailListProperty); }
        }


        /// <summary>
        /// 附件
        /// </summary>
        [Label("附件")]
        public static readonly ListProperty<EntityList<SilkDebugNoticeAttachment>> SilkDebugNoticeAttachmentListProperty = P<SilkDebugNotice>
            .RegisterList(e => e.SilkDebugNoticeAttachmentList);
        public EntityList<SilkDebugNoticeAttachment> SilkDebugNoticeAttachmentList
        {
            get { return GetLazyList(SilkDebugNoticeAttachmentListProperty); }
        }

        #endregion

        #region 超期提醒
        /// <summary>
        /// BeginTime is nullable, while DutyOtDays, TransferDays and HandleDays are plain int
        /// properties.
        /// </summary>
        [Label("开始时间")]
        public static readonly Property<DateTime?> BeginTimeProperty = P<SilkDebugNotice>.Register(e => e.BeginTime);
        public DateTime? BeginTime
        {
            get { return GetProperty(BeginTimeProperty); }
            set { SetProperty(BeginTimeProperty, value); }
        }

        [Label("责任天数")]
        public static readonly Property<int> DutyOtDaysProperty = P<SilkDebugNotice>.Register(e => e.DutyOtDays);
        public int DutyOtDays
        {
            get { return GetProperty(DutyOtDaysProperty); }
            set { SetProperty(DutyOtDaysProperty, value); }
        }

        [Label("转交天数")]
        public static readonly Property<int> TransferDaysProperty = P<SilkDebugNotice>.Register(e => e.TransferDays);
        public int TransferDays
        {
            get { return GetProperty(TransferDaysProperty); }
            set { SetProperty(TransferDaysProperty, value); }
        }

        [Label("处理天数")]
        public static readonly Property<int> HandleDaysProperty = P<SilkDebugNotice>.Register(e => e.HandleDays);
        public int HandleDays
        {
            get { return GetProperty(HandleDaysProperty); }
            set { SetProperty(HandleDaysProperty, value); }
        }
        #endregion

        #region 接口导航属性的实现

        /// <summary>
        /// Code working against DebugNoticeBase reaches the detail rows through this override; the
        /// attachment list is not exposed through Details.
        /// </summary>
        public override EntityList Details
        {
            get { return DetailList; }
        }

        #endregion
    }

    class SilkDebugNoticeConfig : EntityConfig<SilkDebugNotice>
    {
        protected override void ConfigMeta()
        {
            // The table and all properties are mapped first, so the following calls only adjust
            // columns that already exist.
            Meta.MapTable("QMS_Silk_Debug").MapAllProperties();

            // PhDescription and the four analysis and effect properties below are inherited from
            // DebugNoticeBase; each column gets a length of 500 here.
            Meta.Property(SilkDebugNotice.PhDescriptionProperty).MapColumn().HasLength(500);

            Meta.Property(SilkDebugNotice.ProductAnalysisProperty).MapColumn().HasLength(500);

            Meta.Property(SilkDebugNotice.ProcessAnalysisProperty).MapColumn().HasLength(500);

            Meta.Property(SilkDebugNotice.PreservatAnalysisProperty).MapColumn().HasLength(500);

            Meta.Property(SilkDebugNotice.ImproveEffectProperty).MapColumn().HasLength(500);

            Meta.EnablePhantoms();
        }

        protected override void AddValidations(IValidationDeclarer rules)
        {
            // The base rules are kept first, and the DebugNo rules below are added on top of them.
            base.AddValidations(rules);

            // DebugNo must be filled before a notice is valid.
            rules.Add(SilkDebugNotice.DebugNoProperty, new RequiredRule());

            // Rejects a notice whose DebugNo already exists, with the message localized through
            // L10N.
            rules.AddRule(new NotDuplicateRule()
            {
                Properties = { SilkDebugNotice.DebugNoProperty },
                MessageBuilder = _ => "调试单号不能重复".L10N()
            });
        }
    }
}
