/*
 * Holds one sampled group of a control-chart run as a child of SpcChartViewModel. It carries
 * sampling and input times, summary statistics, limits, capability figures, failure counts, a
 * group name and a list of SampleValueViewModel readings. Every property is a static registered
 * descriptor plus an instance wrapper. The wrapper's accessors go through the base ViewModel's
 * GetProperty/SetProperty, GetLazyList or reference helpers, so values live in the managed
 * property store rather than in fields. Each reading in ValueList points back here through its own
 * Parent reference, and this object points to its SpcChartViewModel the same way.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.SPC.SpcCharts.ViewModels
{
    /// <summary>
    /// 控制图运行ViewModel
    /// </summary>
    [ChildEntity()]
    [Label("控制图运行ViewModel")]
    [Serializable()]
    public class SampleDataViewModel : ViewModel
    {
        /// <summary>
        /// 抽样时间
        /// </summary>
        [Label("抽样时间")]
        public static readonly Property<DateTime?> SamplingTimeProperty = P<SampleDataViewModel>.Register<DateTime?>(e => e.SamplingTime);
        /// <summary>
        /// 抽样时间
        ///<summary>
        public DateTime? SamplingTime
        {
            // Returns null until a time is assigned, because the property is registered as
            // DateTime?; the value comes from the store keyed by the static descriptor, not from a
            // backing field.
            get { return this.GetProperty(SampleDataViewModel.SamplingTimeProperty); }
            // Writes through SetProperty so the base class records the change; assigning null
            // stores "no time".
            set { this.SetProperty(SampleDataViewModel.SamplingTimeProperty, value); }
        }

        /// <summary>
        /// 抽样时间
        /// </summary>
        [Label("抽样时间")]
        public static readonly Property<DateTime?> InputTimeProperty = P<SampleDataViewModel>.Register<DateTime?>(e => e.InputTime);
        /// <summary>
        /// 抽样时间
        ///<summary>
        public DateTime? InputTime
        {
            // Registered under its own descriptor, InputTimeProperty, so it is stored separately
            // from SamplingTime even though both carry the same label text; setting one never
            // changes the other.
            get { return this.GetProperty(SampleDataViewModel.InputTimeProperty); }
            set { this.SetProperty(SampleDataViewModel.InputTimeProperty, value); }
        }

        /// <summary>
        /// 均值
        /// </summary>
        [Label("均值")]
        public static readonly Property<String> MeanValueProperty = P<SampleDataViewModel>.Register<String>(e => e.MeanValue);
        /// <summary>
        /// 均值
        ///<summary>
        public String MeanValue
        {
            // MeanValue and the other statistic properties below are typed String, so the store
            // keeps whatever text the caller assigns; any numeric parsing or formatting has to
            // happen where the values are computed or displayed.
            get { return this.GetProperty(SampleDataViewModel.MeanValueProperty); }
            set { this.SetProperty(SampleDataViewModel.MeanValueProperty, value); }
        }

        /// <summary>
        /// 规格下限
        /// </summary>
        [Label("规格下限")]
        public static readonly Property<String> SpecLimitLowProperty = P<SampleDataViewModel>.Register<String>(e => e.SpecLimitLow);
        /// <summary>
        /// 规格下限
        ///<summary>
        public String SpecLimitLow
        {
            // The spec limits are stored as text; comparing SpecLimitLow with SpecLimitMax as
            // strings orders them by characters, so "10" sorts before "9". Convert both to numbers
            // before comparing.
            get { return this.GetProperty(SampleDataViewModel.SpecLimitLowProperty); }
            set { this.SetProperty(SampleDataViewModel.SpecLimitLowProperty, value); }
        }

        /// <summary>
        /// 规格上限
        /// </summary>
        [Label("规格上限")]
        public static readonly Property<String> SpecLimitMaxProperty = P<SampleDataViewModel>.Register<String>(e => e.SpecLimitMax);
        /// <summary>
        /// 规格上限
        ///<summary>
        public String SpecLimitMax
        {
            // Nothing in this class checks that SpecLimitMax is above SpecLimitLow; either may be
            // null or any text.
            get { return this.GetProperty(SampleDataViewModel.SpecLimitMaxProperty); }
            set { this.SetProperty(SampleDataViewModel.SpecLimitMaxProperty, value); }
        }

        /// <summary>
        /// CPK
        /// </summary>
        [Label("CPK")]
        public static readonly Property<String> CPKProperty = P<SampleDataViewModel>.Register<String>(e => e.CPK);
        /// <summary>
        /// CPK
        ///<summary>
        public String CPK
        {
            // CPK, CP and CA are held as strings with no range or format enforced here; each reads
            // as null until something assigns it.
            get { return this.GetProperty(SampleDataViewModel.CPKProperty); }
            set { this.SetProperty(SampleDataViewModel.CPKProperty, value); }
        }

        /// <summary>
        /// CP
        /// </summary>
        [Label("CP")]
        public static readonly Property<String> CPProperty = P<SampleDataViewModel>.Register<String>(e => e.CP);
        /// <summary>
        /// CP
        ///<summary>
        public String CP
        {
            get { return this.GetProperty(SampleDataViewModel.CPProperty); }
            set { this.SetProperty(SampleDataViewModel.CPProperty, value); }
        }

        /// <summary>
        /// CA
        /// </summary>
        [Label("CA")]
        public static readonly Property<String> CAProperty = P<SampleDataViewModel>.Register<String>(e => e.CA);
        /// <summary>
        /// CA
        ///<summary>
        public String CA
        {
            get { return this.GetProperty(SampleDataViewModel.CAProperty); }
            set { this.SetProperty(SampleDataViewModel.CAProperty, value); }
        }

        /// <summary>
        /// UCL
        /// </summary>
        [Label("UCL")]
        public static readonly Property<String> UCLProperty = P<SampleDataViewModel>.Register<String>(e => e.UCL);
        /// <summary>
        /// UCL
        ///<summary>
        public String UCL
        {
            // UCL and LCL are plain stored strings, and nothing in this class recomputes them when
            // MeanValue or the spec limits change. Callers must keep these values consistent with
            // each other.
            get { return this.GetProperty(SampleDataViewModel.UCLProperty); }
            set { this.SetProperty(SampleDataViewModel.UCLProperty, value); }
        }

        /// <summary>
        /// LCL
        /// </summary>
        [Label("LCL")]
        public static readonly Property<String> LCLProperty = P<SampleDataViewModel>.Register<String>(e => e.LCL);
        /// <summary>
        /// LCL
        ///<summary>
        public String LCL
        {
            get { return this.GetProperty(SampleDataViewModel.LCLProperty); }
            set { this.SetProperty(SampleDataViewModel.LCLProperty, value); }
        }

        /// <summary>
        /// 中值
        /// </summary>
        [Label("中值")]
        public static readonly Property<String> MedianValueProperty = P<SampleDataViewModel>.Register<String>(e => e.MedianValue);
        /// <summary>
        /// 中值
        ///<summary>
        public String MedianValue
        {
            get { return this.GetProperty(SampleDataViewModel.MedianValueProperty); }
            set { this.SetProperty(SampleDataViewModel.MedianValueProperty, value); }
        }

        /// <summary>
        /// 最大值
        /// </summary>
        [Label("最大值")]
        public static readonly Property<String> MaxValueProperty = P<SampleDataViewModel>.Register<String>(e => e.MaxValue);
        /// <summary>
        /// 最大值
        ///<summary>
        public String MaxValue
        {
            // MaxValue and MinValue are stored independently; the class never checks MinValue
            // against MaxValue or against the readings in ValueList.
            get { return this.GetProperty(SampleDataViewModel.MaxValueProperty); }
            set { this.SetProperty(SampleDataViewModel.MaxValueProperty, value); }
        }

        /// <summary>
        /// 最小值
        /// </summary>
        [Label("最小值")]
        public static readonly Property<String> MinValueProperty = P<SampleDataViewModel>.Register<String>(e => e.MinValue);
        /// <summary>
        /// 最小值
        ///<summary>
        public String MinValue
        {
            get { return this.GetProperty(SampleDataViewModel.MinValueProperty); }
            set { this.SetProperty(SampleDataViewModel.MinValueProperty, value); }
        }


        /// <summary>
        /// Registered with RegisterList and exposed without a setter, so callers change the
        /// readings by adding to or removing from the returned EntityList of SampleValueViewModel
        /// rather than replacing the collection.
        /// </summary>
        public static readonly ListProperty<EntityList<SampleValueViewModel>> ValueListProperty = P<SampleDataViewModel>.RegisterList<EntityList<SampleValueViewModel>>(e => e.ValueList);
        public EntityList<SampleValueViewModel> ValueList
        {
            // Obtains the list through the base GetLazyList helper keyed by ValueListProperty
            // instead of a field, so every read goes through the base class.
            get { return this.GetLazyList(ValueListProperty); }
        }

        /// <summary>
        /// 不合格数
        /// </summary>
        [Label("不合格数")]
        public static readonly Property<String> FailQtyProperty = P<SampleDataViewModel>.Register<String>(e => e.FailQty);
        /// <summary>
        /// 不合格数
        ///<summary>
        public String FailQty
        {
            // FailQty, SampleQty and FailRate are three independent strings; nothing here derives
            // FailRate from the other two. Updating one therefore leaves the others unchanged.
            get { return this.GetProperty(SampleDataViewModel.FailQtyProperty); }
            set { this.SetProperty(SampleDataViewModel.FailQtyProperty, value); }
        }

        /// <summary>
        /// 样本数
        /// </summary>
        [Label("样本数")]
        public static readonly Property<String> SampleQtyProperty = P<SampleDataViewModel>.Register<String>(e => e.SampleQty);
        /// <summary>
        /// 样本数
        ///<summary>
        public String SampleQty
        {
            get { return this.GetProperty(SampleDataViewModel.SampleQtyProperty); }
            set { this.SetProperty(SampleDataViewModel.SampleQtyProperty, value); }
        }

        /// <summary>
        /// 不合格率
        /// </summary>
        [Label("不合格率")]
        public static readonly Property<String> FailRateProperty = P<SampleDataViewModel>.Register<String>(e => e.FailRate);
        /// <summary>
        /// 不合格率
        ///<summary>
        public String FailRate
        {
            // When FailRate is filled from the counts, the caller must parse FailQty and SampleQty
            // and guard against a SampleQty of "0" itself; this getter only returns the stored
            // text.
            get { return this.GetProperty(SampleDataViewModel.FailRateProperty); }
            set { this.SetProperty(SampleDataViewModel.FailRateProperty, value); }
        }

        /// <summary>
        /// 抽样数据
        /// </summary>
        [Label("抽样数据")]
        public static readonly IRefIdProperty SpcChartViewModelIdProperty = P<SampleDataViewModel>.RegisterRefId<Double>(e => e.SpcChartViewModelId, ReferenceType.Parent);
        /// <summary>
        /// 抽样数据标识
        ///<summary>
        public Double SpcChartViewModelId
        {
            // The explicit cast to Double matches the Double id type passed to RegisterRefId in
            // SpcChartViewModelIdProperty.
            get { return (Double)GetRefId(SampleDataViewModel.SpcChartViewModelIdProperty); }
            // The id is registered with ReferenceType.Parent, so changing it moves this sample
            // group to a different SpcChartViewModel.
            set { SetRefId(SampleDataViewModel.SpcChartViewModelIdProperty, value); }
        }
        /// <summary>
        /// Must stay declared after SpcChartViewModelIdProperty: static field initializers run in
        /// textual order, so moving this line above would hand RegisterRef a null id descriptor.
        /// </summary>
        public static readonly RefEntityProperty<SpcChartViewModel> SpcChartViewModelProperty = P<SampleDataViewModel>.RegisterRef<SpcChartViewModel>(e => e.SpcChartViewModel, SpcChartViewModelIdProperty);
        /// <summary>
        /// 抽样数据
        /// <summary>
        public SpcChartViewModel SpcChartViewModel
        {
            // The entity accessor and the Double id accessor describe the same link, because
            // RegisterRef was given the id descriptor; code can work with either form.
            get { return this.GetRefEntity(SampleDataViewModel.SpcChartViewModelProperty); }
            set { this.SetRefEntity(SampleDataViewModel.SpcChartViewModelProperty, value); }
        }
        /// <summary>
        /// 组名
        /// </summary>
        [Label("组名")]
        public static readonly Property<String> GroupNameProperty = P<SampleDataViewModel>.Register<String>(e => e.GroupName);
        /// <summary>
        /// 组名
        ///<summary>
        public String GroupName
        {
            // GroupName is a plain stored string; no uniqueness among the groups of one chart is
            // checked here.
            get { return this.GetProperty(SampleDataViewModel.GroupNameProperty); }
            set { this.SetProperty(SampleDataViewModel.GroupNameProperty, value); }
        }
    }
}
