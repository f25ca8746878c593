/*
 * Defines the lawn work report as a root entity that links a production note, a process and a
 * volume segment by id, holds reported quantities, roll sizes, areas and free-sample data, and
 * owns a list of LawnWorkReportDetail rows. No value is kept in a C# field of this class: each
 * static Property, RefId, Ref, List or View key is registered once through P<LawnWorkReport>, and
 * every accessor hands that key to the DataEntity base. View properties take their values through
 * the ProductNoteVolume and Process references, so they depend on those ids being set.
 * LawnWorkReportConfig maps the class to one table.
 */
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Domain;
using CYVIVO.Items.Items.Enums;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Tech.Processs;
using System;
using System.Xml.Serialization;

namespace CYVIVO.MES.LawnWorkReports
{
    /// <summary>
    /// 草坪报工
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("草坪报工管理")]
    [ConditionQueryType(typeof(LawnWorkReportCriteria))]
    public class LawnWorkReport : DataEntity
    {
        #region IDs

        #region ProductionNoteId


        /// <summary>
        /// 生产通知单Id 的ID标识
        /// </summary>
        [Label("生产通知单")]

        public static readonly IRefIdProperty ProductionNoteIdProperty = P<LawnWorkReport>.RegisterRefId<double>(e => e.ProductionNoteId, ReferenceType.Normal);
		/// <summary>
		/// 生产通知单 属性
		/// </summary>
		[Label("生产通知单")]
		public double ProductionNoteId
        {
            // ProductionNoteId is a non-nullable double over a nullable reference id, so it
            // reads the default 0 when no production note is set.
            get { return GetRefNullableId<double>(ProductionNoteIdProperty).GetValueOrDefault(); }
            // The setter always passes a value, so assigning through ProductionNoteId can never
            // put the reference back to null. Assigning 0 stores an id of 0, and the getter then
            // returns 0, the same as it does for an unset reference.
            set { SetRefNullableId(ProductionNoteIdProperty, value); }
        }

        /// <summary>
        /// ProductionNote 的属性标识
        /// </summary>
        public static readonly RefEntityProperty<ProductionNote> ProductionNoteProperty = P<LawnWorkReport>.RegisterRef<ProductionNote>(e => e.ProductionNote, ProductionNoteIdProperty);
        /// <summary>
        /// 生产通知单
        /// </summary>
        [XmlIgnore]
        public ProductionNote ProductionNote
        {
            // ProductionNoteProperty was registered with ProductionNoteIdProperty as its id, so
            // this entity accessor and ProductionNoteId read and write one reference rather than
            // two separate values.
            get { return GetRefEntity<ProductionNote>(ProductionNoteProperty); }
            // Because of [XmlIgnore] above, XmlSerializer skips the ProductionNote object. XML
            // output carries the link only as the public ProductionNoteId.
            set { SetRefEntity(ProductionNoteProperty, value); }
        }

        #endregion


        #region ProcessId


        /// <summary>
        /// Process 的ID标识
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<LawnWorkReport>.RegisterRefId<double>(e => e.ProcessId, ReferenceType.Normal);
        /// <summary>
        /// 工序 属性
        /// </summary>
        [Label("工序")]
        public double? ProcessId
        {
            // Unlike ProductionNoteId, this id is a double?. A report with no process reads null
            // here rather than 0, so callers check HasValue before using it as an id.
            get { return GetRefNullableId<double>(ProcessIdProperty); }
            // A null value goes straight to SetRefNullableId, so this property, unlike
            // ProductionNoteId, can hold an absent process id.
            set { SetRefNullableId(ProcessIdProperty, value); }
        }

        /// <summary>
        /// Process 的属性标识
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<LawnWorkReport>.RegisterRef<Process>(e => e.Process, ProcessIdProperty);
        /// <summary>
        /// Process 值
        /// </summary>
        [XmlIgnore]
        public Process Process
        {
            // Process is also the start of the PrimaryNameView path (Process.PrimaryName)
            // registered further down.
            get { return GetRefEntity<Process>(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        #endregion


        #region ProductNoteVolumeId


        /// <summary>
        /// 卷号段 的ID标识
        /// </summary>
        [Label("卷号段")]
        public static readonly IRefIdProperty ProductNoteVolumeIdProperty = P<LawnWorkReport>.RegisterRefId<double>(e => e.ProductNoteVolumeId, ReferenceType.Normal);
        /// <summary>
        /// 卷号段 属性
        /// </summary>
        [Label("卷号段")]
        public double? ProductNoteVolumeId
        {
            // This id is the root of four view paths below: VolumeNoView, SingleRollLen,
            // SingleRollArea and GrassVolumeType all go through
            // ProductNoteVolume.ProductionVolume. While it is null, those views have no volume to
            // read from.
            get { return GetRefNullableId<double>(ProductNoteVolumeIdProperty); }
            set { SetRefNullableId(ProductNoteVolumeIdProperty, value); }
        }

        /// <summary>
        /// ProductNoteVolume 的属性标识
        /// </summary>
        public static readonly RefEntityProperty<ProductNoteVolume> ProductNoteVolumeProperty = P<LawnWorkReport>.RegisterRef<ProductNoteVolume>(e => e.ProductNoteVolume, ProductNoteVolumeIdProperty);
        /// <summary>
        /// ProductNoteVolume 值
        /// </summary>
        [XmlIgnore]
        public ProductNoteVolume ProductNoteVolume
        {
            // This accessor uses the same registered reference as ProductNoteVolumeId, so setting
            // either one changes the link that the view properties follow.
            get { return GetRefEntity<ProductNoteVolume>(ProductNoteVolumeProperty); }
            set { SetRefEntity(ProductNoteVolumeProperty, value); }
        }

        #endregion


        #endregion

        #region Properties

        /// <summary>
        /// 状态 的属性标识
        /// </summary>
        [Label("状态")]
        public static readonly Property<StateEnum> StateProperty = P<LawnWorkReport>.Register<StateEnum>(e => e.State);
        /// <summary>
        /// 状态 属性
        /// </summary>
        [Label("状态")]
        public StateEnum State
        {
            // This class sets no rule on which StateEnum value may follow another, and
            // LawnWorkReportConfig declares no validations.
            get { return GetProperty<StateEnum>(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// 实际报工卷长 的属性标识
        /// </summary>
        [Label("实际报工卷长")]
        public static readonly Property<decimal> ReportQtyProperty = P<LawnWorkReport>.Register<decimal>(e => e.ReportQty);
        /// <summary>
        /// 实际报工卷长 属性
        /// </summary>
        [Label("实际报工卷长")]
        public decimal ReportQty
        {
            // ReportQty is declared like the other quantities, but LawnWorkReportConfig excludes
            // it with DontMapColumn, so it has no column in MES_Lawn_Workreport.
            get { return GetProperty<decimal>(ReportQtyProperty); }
            set { SetProperty(ReportQtyProperty, value); }
        }

        /// <summary>
        /// 报废数量 的属性标识
        /// </summary>
        [Label("报废数量")]
        public static readonly Property<decimal> FailQtyProperty = P<LawnWorkReport>.Register<decimal>(e => e.FailQty);
        /// <summary>
        /// 报废数量 属性
        /// </summary>
        [Label("报废数量")]
        public decimal FailQty
        {
            // FailQty is likewise excluded with DontMapColumn. Of the six quantity properties
            // (ReportQty, FailQty, BoxQty, TheoryReportQty, PassQty, NgQty), only these two are
            // left unmapped.
            get { return GetProperty<decimal>(FailQtyProperty); }
            set { SetProperty(FailQtyProperty, value); }
        }

        /// <summary>
        /// 报工卷/箱数 的属性标识
        /// </summary>
        [Label("报工卷/箱数")]
        public static readonly Property<decimal> BoxQtyProperty = P<LawnWorkReport>.Register<decimal>(e => e.BoxQty);
        /// <summary>
        /// 报工卷/箱数 属性
        /// </summary>
        [Label("报工卷/箱数")]
        public decimal BoxQty
        {
            // BoxQty is a decimal although it counts rolls or boxes, so the type accepts fractions
            // such as 2.5, and nothing here rounds or checks it.
            get { return GetProperty<decimal>(BoxQtyProperty); }
            set { SetProperty(BoxQtyProperty, value); }
        }

        /// <summary>
        /// 颜色 的属性标识
        /// </summary>
        [Label("颜色")]
        public static readonly Property<string> ColorProperty = P<LawnWorkReport>.Register<string>(e => e.Color);
        /// <summary>
        /// 颜色 属性
        /// </summary>
        [Label("颜色")]
        public string Color
        {
            // Color is free text with no check against any list of colours.
            get { return GetProperty<string>(ColorProperty); }
            set { SetProperty(ColorProperty, value); }
        }

        /// <summary>
        /// 卷长(m) 的属性标识
        /// </summary>
        [Label("卷长(m)")]
        public static readonly Property<decimal?> VolumeLongProperty = P<LawnWorkReport>.Register<decimal?>(e => e.VolumeLong);
        /// <summary>
        /// 卷长(m) 属性
        /// </summary>
        [Label("卷长(m)")]
        public decimal? VolumeLong
        {
            // VolumeLong is nullable, so an unset roll length reads null rather than 0. Any
            // arithmetic on it has to handle the null case.
            get { return GetProperty<decimal?>(VolumeLongProperty); }
            set { SetProperty(VolumeLongProperty, value); }
        }

        /// <summary>
        /// 幅宽(m) 的属性标识
        /// </summary>
        [Label("幅宽(m)")]
        public static readonly Property<decimal?> WidthProperty = P<LawnWorkReport>.Register<decimal?>(e => e.Width);
        /// <summary>
        /// 幅宽(m) 属性
        /// </summary>
        [Label("幅宽(m)")]
        public decimal? Width
        {
            // Width is nullable for the same reason as VolumeLong, and it is not tied to
            // VolumeLong by any code in this class.
            get { return GetProperty<decimal?>(WidthProperty); }
            set { SetProperty(WidthProperty, value); }
        }

        /// <summary>
        /// 理论报工面积 的属性标识
        /// </summary>
        [Label("理论报工面积")]
        public static readonly Property<decimal?> AreaProperty = P<LawnWorkReport>.Register<decimal?>(e => e.Area);
        /// <summary>
        /// 理论报工面积 属性
        /// </summary>
        [Label("理论报工面积")]
        public decimal? Area
        {
            // Area is stored on its own and is not worked out from VolumeLong and Width here. For
            // example, setting VolumeLong to 25 and Width to 4 leaves Area as it was; it does not
            // become 100.
            get { return GetProperty<decimal?>(AreaProperty); }
            set { SetProperty(AreaProperty, value); }
        }

        /// <summary>
        /// 实际报工面积 的属性标识
        /// </summary>
        [Label("实际报工面积")]
        public static readonly Property<decimal> ActualReportAreaProperty = P<LawnWorkReport>.Register<decimal>(e => e.ActualReportArea);
        /// <summary>
        /// 实际报工面积 属性
        /// </summary>
        [Label("实际报工面积")]
        public decimal ActualReportArea
        {
            // ActualReportArea is a non-nullable decimal, unlike the nullable Area. Its type
            // cannot mark the value as not entered, so that case cannot be told apart from a value
            // of 0.
            get { return GetProperty<decimal>(ActualReportAreaProperty); }
            set { SetProperty(ActualReportAreaProperty, value); }
        }

        /// <summary>
        /// 预估卷径 的属性标识
        /// </summary>
        [Label("预估卷径")]
        public static readonly Property<string> PreDiameterProperty = P<LawnWorkReport>.Register<string>(e => e.PreDiameter);
        /// <summary>
        /// 预估卷径 属性
        /// </summary>
        [Label("预估卷径")]
        public string PreDiameter
        {
            // PreDiameter is kept as text, so it cannot be compared or summed as a number without
            // parsing it first.
            get { return GetProperty<string>(PreDiameterProperty); }
            set { SetProperty(PreDiameterProperty, value); }
        }

        /// <summary>
        /// 单卷放耗(m) 的属性标识
        /// </summary>
        [Label("单卷放耗(m)")]
        public static readonly Property<decimal?> SingleCostProperty = P<LawnWorkReport>.Register<decimal?>(e => e.SingleCost);
        /// <summary>
        /// 单卷放耗(m) 属性
        /// </summary>
        [Label("单卷放耗(m)")]
        public decimal? SingleCost
        {
            // SingleCost is a nullable length in metres, and no code here subtracts it from
            // VolumeLong or ReportQty.
            get { return GetProperty<decimal?>(SingleCostProperty); }
            set { SetProperty(SingleCostProperty, value); }
        }

        /// <summary>
        /// 免费样品尺寸 的属性标识
        /// </summary>
        [Label("免费样品尺寸")]
        public static readonly Property<string> FreeSampleSizeProperty = P<LawnWorkReport>.Register<string>(e => e.FreeSampleSize);
        /// <summary>
        /// 免费样品尺寸 属性
        /// </summary>
        [Label("免费样品尺寸")]
        public string FreeSampleSize
        {
            // FreeSampleSize is a string, while FreeSampleVolumeLong below is a nullable decimal,
            // so only the sample length is numeric.
            get { return GetProperty<string>(FreeSampleSizeProperty); }
            set { SetProperty(FreeSampleSizeProperty, value); }
        }

        /// <summary>
        /// 免费样品卷长 的属性标识
        /// </summary>
        [Label("免费样品卷长")]
        public static readonly Property<decimal?> FreeSampleVolumeLongProperty = P<LawnWorkReport>.Register<decimal?>(e => e.FreeSampleVolumeLong);
        /// <summary>
        /// 免费样品卷长 属性
        /// </summary>
        [Label("免费样品卷长")]
        public decimal? FreeSampleVolumeLong
        {
            get { return GetProperty<decimal?>(FreeSampleVolumeLongProperty); }
            set { SetProperty(FreeSampleVolumeLongProperty, value); }
        }

        /// <summary>
        /// 草坪型号 的属性标识
        /// </summary>
        [Label("草坪型号")]
        public static readonly Property<string> LawnModelProperty = P<LawnWorkReport>.Register<string>(e => e.LawnModel);
        /// <summary>
        /// 草坪型号 属性
        /// </summary>
        [Label("草坪型号")]
        public string LawnModel
        {
            // LawnModel is registered as an ordinary property, not a view, so it is read from this
            // report's own storage rather than through the ProductionNote reference.
            get { return GetProperty<string>(LawnModelProperty); }
            set { SetProperty(LawnModelProperty, value); }
        }

        /// <summary>
        /// 备注 的属性标识
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<LawnWorkReport>.Register<string>(e => e.Remark);
        /// <summary>
        /// 备注 属性
        /// </summary>
        [Label("备注")]
        public string Remark
        {
            get { return GetProperty<string>(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 理论报工卷长 的属性标识
        /// </summary>
        [Label("理论报工卷长")]
        public static readonly Property<decimal> TheoryReportQtyProperty = P<LawnWorkReport>.Register<decimal>(e => e.TheoryReportQty);
        /// <summary>
        /// 理论报工卷长 属性
        /// </summary>
        [Label("理论报工卷长")]
        public decimal TheoryReportQty
        {
            // TheoryReportQty is not computed from SingleRollLen or BoxQty in this class; it holds
            // whatever value was assigned to it.
            get { return GetProperty<decimal>(TheoryReportQtyProperty); }
            set { SetProperty(TheoryReportQtyProperty, value); }
        }

        /// <summary>
        /// 合格数 的属性标识
        /// </summary>
        [Label("合格数")]
        public static readonly Property<decimal> PassQtyProperty = P<LawnWorkReport>.Register<decimal>(e => e.PassQty);
        /// <summary>
        /// 合格数 属性
        /// </summary>
        [Label("合格数")]
        public decimal PassQty
        {
            // Nothing here checks that PassQty and NgQty add up to BoxQty or to any other
            // quantity, and AddValidations in LawnWorkReportConfig is empty.
            get { return GetProperty<decimal>(PassQtyProperty); }
            set { SetProperty(PassQtyProperty, value); }
        }

        /// <summary>
        /// 不合格数 的属性标识
        /// </summary>
        [Label("不合格数")]
        public static readonly Property<decimal> NgQtyProperty = P<LawnWorkReport>.Register<decimal>(e => e.NgQty);
        /// <summary>
        /// 不合格数 属性
        /// </summary>
        [Label("不合格数")]
        public decimal NgQty
        {
            get { return GetProperty<decimal>(NgQtyProperty); }
            set { SetProperty(NgQtyProperty, value); }
        }
        
        #endregion

        #region ListProperties

        /// <summary>
        /// LawnWorkReportDetailList 的属性标识
        /// </summary>
        [Label("报工明细")]
        public static readonly ListProperty<EntityList<LawnWorkReportDetail>> LawnWorkReportDetailListProperty = P<LawnWorkReport>.RegisterList<EntityList<LawnWorkReportDetail>>(e => e.LawnWorkReportDetailList);
        /// <summary>
        /// LawnWorkReportDetail集合
        /// </summary>
        [Label("报工明细")]
        public EntityList<LawnWorkReportDetail> LawnWorkReportDetailList
        {
            // The list has a getter only, so callers change the detail rows by editing the
            // returned EntityList, not by replacing it.
            get
            {
                // The list is fetched through GetLazyList using the registered
                // LawnWorkReportDetailListProperty key, the same key that labels it as the report
                // details.
                return GetLazyList(LawnWorkReportDetailListProperty);
            }
        }

        #endregion

        #region ViewList

        /// <summary>
        /// 卷号段 的属性标识
        /// </summary>
        [Label("卷号段")]
        public static readonly Property<string> VolumeNoViewProperty =
            P<LawnWorkReport>.RegisterView<string>(e => e.VolumeNoView,
                p => p.ProductNoteVolume.ProductionVolume.VolumeNo);

        /// <summary>
        /// 卷号段
        /// </summary>
        [Label("卷号段")]
        public string VolumeNoView { get { return GetProperty(VolumeNoViewProperty); } }


        /// <summary>
        /// 理论单卷卷长 的属性标识
        /// </summary>
        [Label("理论单卷卷长")]
        public static readonly Property<decimal> SingleRollLenProperty =
            P<LawnWorkReport>.RegisterView<decimal>(e => e.SingleRollLen,
                p => p.ProductNoteVolume.ProductionVolume.SingleRollLen);

        /// <summary>
        /// 理论单卷卷长
        /// </summary>
        [Label("理论单卷卷长")]
        public decimal SingleRollLen { get { return GetProperty(SingleRollLenProperty); } }


        /// <summary>
        /// 理论单卷面积 的属性标识
        /// </summary>
        [Label("理论单卷面积")]
        public static readonly Property<decimal> SingleRollAreaProperty =
            P<LawnWorkReport>.RegisterView<decimal>(e => e.SingleRollArea,
                p => p.ProductNoteVolume.ProductionVolume.SingleRollArea);

        /// <summary>
        /// 理论单卷面积
        /// </summary>
        [Label("理论单卷面积")]
        public decimal SingleRollArea { get { return GetProperty(SingleRollAreaProperty); } }


        /// <summary>
        /// 草卷类型 的属性标识
        /// </summary>
        [Label("草卷类型")]
        public static readonly Property<GrassVolumeType> GrassVolumeTypeProperty =
            P<LawnWorkReport>.RegisterView<GrassVolumeType>(e => e.GrassVolumeType,
                p => p.ProductNoteVolume.ProductionVolume.GrassVolumeType);

        /// <summary>
        /// 草卷类型
        /// </summary>
        [Label("草卷类型")]
        public GrassVolumeType GrassVolumeType
		{
			// GrassVolumeType is registered as a view over
			// ProductNoteVolume.ProductionVolume.GrassVolumeType. Unlike the other view
			// properties, it also has a setter that writes through SetProperty with the same view
			// key.
			get { return GetProperty<GrassVolumeType>(GrassVolumeTypeProperty); }
			set { SetProperty(GrassVolumeTypeProperty, value); }
		}


        /// <summary>
        /// 工序名字标识 的属性标识
        /// </summary>
        [Label("工序名字标识")]
        public static readonly Property<ProcessNameEnum> PrimaryNameViewProperty =
            P<LawnWorkReport>.RegisterView<ProcessNameEnum>(e => e.PrimaryNameView,
                p => p.Process.PrimaryName);

        /// <summary>
        /// 工序名字标识
        /// </summary>
        [Label("工序名字标识")]
        public ProcessNameEnum PrimaryNameView { get { return GetProperty(PrimaryNameViewProperty); } }

        #endregion



    }
}
