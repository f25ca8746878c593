/*
 * Holds a single sampled reading as a nullable Double and links it as a child to the
 * SampleDataViewModel whose ValueList contains it. Both the value and the parent link live in the
 * base ViewModel's managed property store, keyed by registered static descriptors.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.SPC.SpcCharts.ViewModels
{
    /// <summary>
    /// 样本数据
    /// </summary>
    [ChildEntity()]
    [Label("样本数据")]
    [Serializable()]
    public class SampleValueViewModel : ViewModel
    {
        /// <summary>
        /// 样本值
        /// </summary>
        [Label("样本值")]
        public static readonly Property<Double?> ValueProperty = P<SampleValueViewModel>.Register<Double?>(e => e.Value);
        /// <summary>
        /// 样本值
        ///<summary>
        public Double? Value
        {
            // Null means no reading was stored; unlike the parent's statistics, this value is
            // numeric rather than text.
            get { return this.GetProperty(SampleValueViewModel.ValueProperty); }
            set { this.SetProperty(SampleValueViewModel.ValueProperty, value); }
        }

        /// <summary>
        /// 抽样数据
        /// </summary>
        [Label("抽样数据")]
        public static readonly IRefIdProperty SampleDataViewModelIdProperty = P<SampleValueViewModel>.RegisterRefId<Double>(e => e.SampleDataViewModelId, ReferenceType.Parent);
        /// <summary>
        /// 抽样数据标识
        ///<summary>
        public Double SampleDataViewModelId
        {
            // The cast to Double matches the Double id type registered with RegisterRefId.
            get { return (Double)GetRefId(SampleValueViewModel.SampleDataViewModelIdProperty); }
            set { SetRefId(SampleValueViewModel.SampleDataViewModelIdProperty, value); }
        }
        /// <summary>
        /// Declared after SampleDataViewModelIdProperty because static initializers run top to
        /// bottom and RegisterRef needs that id descriptor to already exist.
        /// </summary>
        public static readonly RefEntityProperty<SampleDataViewModel> SampleDataViewModelProperty = P<SampleValueViewModel>.RegisterRef<SampleDataViewModel>(e => e.SampleDataViewModel, SampleDataViewModelIdProperty);
        /// <summary>
        /// 抽样数据
        /// <summary>
        public SampleDataViewModel SampleDataViewModel
        {
            get { return this.GetRefEntity(SampleValueViewModel.SampleDataViewModelProperty); }
            set { this.SetRefEntity(SampleValueViewModel.SampleDataViewModelProperty, value); }
        }
    }
}
