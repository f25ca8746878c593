/*
 * Holds one point/value pair of basic information for a chart run, attached as a child to
 * SpcChartDetailViewModel through a Parent reference. MainPoint and Value are free text stored
 * through the base GetProperty/SetProperty helpers. The parent link is kept as a Double id plus an
 * entity accessor tied to that id.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.SPC.SpcCharts.ViewModels
{
    /// <summary>
    /// 基本信息
    /// </summary>
    [ChildEntity()]
    [Label("基本信息")]
    [Serializable()]
    public class SpcChartBaseInfoViewModel : ViewModel
    {
        /// <summary>
        /// 要点
        /// </summary>
        [Label("要点")]
        public static readonly Property<String> MainPointProperty = P<SpcChartBaseInfoViewModel>.Register<String>(e => e.MainPoint);
        /// <summary>
        /// 要点
        ///<summary>
        public String MainPoint
        {
            // MainPoint is free text; the class applies no length or format rule and returns null
            // until it is set.
            get { return this.GetProperty(SpcChartBaseInfoViewModel.MainPointProperty); }
            set { this.SetProperty(SpcChartBaseInfoViewModel.MainPointProperty, value); }
        }

        /// <summary>
        /// 值
        /// </summary>
        [Label("值")]
        public static readonly Property<String> ValueProperty = P<SpcChartBaseInfoViewModel>.Register<String>(e => e.Value);
        /// <summary>
        /// 值
        ///<summary>
        public String Value
        {
            // Value is a String, so numeric and textual entries share one field; any conversion is
            // left to the code that reads it.
            get { return this.GetProperty(SpcChartBaseInfoViewModel.ValueProperty); }
            set { this.SetProperty(SpcChartBaseInfoViewModel.ValueProperty, value); }
        }

        /// <summary>
        /// 控制图运行
        /// </summary>
        [Label("控制图运行")]
        public static readonly IRefIdProperty SpcChartDetailViewModelIdProperty = P<SpcChartBaseInfoViewModel>.RegisterRefId<Double>(e => e.SpcChartDetailViewModelId, ReferenceType.Parent);
        /// <summary>
        /// 控制图运行标识
        ///<summary>
        public Double SpcChartDetailViewModelId
        {
            // The cast to Double matches the Double id type given to RegisterRefId above.
            get { return (Double)GetRefId(SpcChartBaseInfoViewModel.SpcChartDetailViewModelIdProperty); }
            set { SetRefId(SpcChartBaseInfoViewModel.SpcChartDetailViewModelIdProperty, value); }
        }
        /// <summary>
        /// Must follow SpcChartDetailViewModelIdProperty in the file, since RegisterRef receives
        /// that descriptor and static fields initialize in textual order.
        /// </summary>
        public static readonly RefEntityProperty<SpcChartDetailViewModel> SpcChartDetailViewModelProperty = P<SpcChartBaseInfoViewModel>.RegisterRef<SpcChartDetailViewModel>(e => e.SpcChartDetailViewModel, SpcChartDetailViewModelIdProperty);
        /// <summary>
        /// 控制图运行
        /// <summary>
        public SpcChartDetailViewModel SpcChartDetailViewModel
        {
            // Reads the parent through the reference bound to the id descriptor, so this accessor
            // and SpcChartDetailViewModelId always describe the same link.
            get { return this.GetRefEntity(SpcChartBaseInfoViewModel.SpcChartDetailViewModelProperty); }
            set { this.SetRefEntity(SpcChartBaseInfoViewModel.SpcChartDetailViewModelProperty, value); }
        }
    }
}
