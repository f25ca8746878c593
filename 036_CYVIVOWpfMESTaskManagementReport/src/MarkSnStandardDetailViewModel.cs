/*
 * Holds one production inspection item: category, name, measured value, lower and upper limits
 * with their comparison codes and display texts, unit, precision, equipment and basis. It also
 * holds a pass or fail result derived from the value. Every field is a registered managed property
 * read and written through GetProperty and SetProperty. When Value changes, OnPropertyChanged
 * recomputes InspectionResult from the limit and comparison-code fields, so those must already be
 * set for the result to reflect them.
 */
using System;

using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Common;
using CYVIVO.Items;


namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
    [Serializable]
    [RootEntity]
    [Label("生产检验项目明细")]
    public class MarkSnStandardDetailViewModel : ViewModel
    {

        /// <summary>
        /// Labelled as whether inspection is mandatory; the result logic below does not read it.
        /// </summary>
        [Label("是否必检")]
        public static readonly Property<bool> IsSuitableProperty = P<MarkSnStandardDetailViewModel>.Register(e => e.IsSuitable);

        public bool IsSuitable
        {
            get { return this.GetProperty(IsSuitableProperty); }
            set { this.SetProperty(IsSuitableProperty, value); }
        }

        [Label("检验结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty = P<MarkSnStandardDetailViewModel>.Register(e => e.InspectionResult);

        public InspectionResult? InspectionResult
        {
            get { return this.GetProperty(InspectionResultProperty); }
            set { this.SetProperty(InspectionResultProperty, value); }
        }

        [Label("检验类别")]
        public static readonly Property<string> CategoryProperty = P<MarkSnStandardDetailViewModel>.Register(e => e.Category);

        public string Category
        {
            get { return this.GetProperty(CategoryProperty); }
            set { this.SetProperty(CategoryProperty, value); }
        }
        
        [Label("检验项目")]
        public static readonly Property<string> NameProperty = P<MarkSnStandardDetailViewModel>.Register(e => e.Name);

        public string Name
        {
            get { return this.GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }

        [Label("检测值")]
        public static readonly Property<decimal?> ValueProperty = P<MarkSnStandardDetailViewModel>.Register(e => e.Value);

        public decimal? Value
        {
            get { return this.GetProperty(ValueProperty); }
            set { this.SetProperty(ValueProperty, value); }
        }

        /// <summary>
        /// Selects how Value is tested against LimitLow in OnPropertyChanged: 3 fails on Value
        /// &lt;= LimitLow, 4 fails on Value &lt; LimitLow, and any other value, including null,
        /// skips the lower check.
        /// </summary>
        [Label("下限符号")]
        public static readonly Property<int?> LimitLowCompareProperty = P<MarkSnStandardDetailViewModel>.Register(e => e.LimitLowCompare);

        public int? LimitLowCompare
        {
            get { return this.GetProperty(LimitLowCompareProperty); }
            set { this.SetProperty(LimitLowCompareProperty, value); }
        }

        
        [Label("下限")]
        public static readonly Property<decimal?> LimitLowProperty = P<MarkSnStandardDetailViewModel>.Register(e => e.LimitLow);

        public decimal? LimitLow
        {
            get { return this.GetProperty(LimitLowProperty); }
            set { this.SetProperty(LimitLowProperty, value); }
        }


        /// <summary>
        /// Display text for the lower limit, stored apart from LimitLow and not derived from it
        /// here.
        /// </summary>
        [Label("规格下限")]
        public static readonly Property<string> LimitLowDisplayProperty = P<MarkSnStandardDetailViewModel>.Register(e => e.LimitLowDisplay);
        
        public string LimitLowDisplay
        {
            get { return this.GetProperty(LimitLowDisplayProperty); }
            set { this.SetProperty(LimitLowDisplayProperty, value); }
        }

        /// <summary>
        /// Upper counterpart of LimitLowCompare: 1 fails on Value &gt;= LimitMax, 2 fails on Value
        /// &gt; LimitMax, and anything else skips the upper check.
        /// </summary>
        [Label("上限符号")]
        public static readonly Property<int?> LimitMaxCompareProperty = P<MarkSnStandardDetailViewModel>.Register(e => e.LimitMaxCompare);

        public int? LimitMaxCompare
        {
            get { return this.GetProperty(LimitMaxCompareProperty); }
            set { this.SetProperty(LimitMaxCompareProperty, value); }
        }

        [Label("上限值")]
        public static readonly Property<decimal?> LimitMaxProperty = P<MarkSnStandardDetailViewModel>.Register(e => e.LimitMax);

        public decimal? LimitMax
        {
            get { return this.GetProperty(LimitMaxProperty); }
            set { this.SetProperty(LimitMaxProperty, value); }
        }


        [Label("规格上限")]
        public static readonly Property<string> LimitMaxDisplayProperty = P<MarkSnStandardDetailViewModel>.Register(e => e.LimitMaxDisplay);

        public string LimitMaxDisplay
        {
            get { return this.GetProperty(LimitMaxDisplayProperty); }
            set { this.SetProperty(LimitMaxDisplayProperty, value); }
        }
        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        public static readonly IRefIdProperty UnitIdProperty = P<MarkSnStandardDetailViewModel>.RegisterRefId(e => e.UnitId);

        public double UnitId
        {
            get { return (double)GetRefId(UnitIdProperty); }
            set { SetRefId(UnitIdProperty, value); }
        }

        /// <summary>
        /// Registered against UnitIdProperty, pairing the Unit entity with the id above; the list
        /// view reads Unit.Code through it.
        /// </summary>
        public static readonly RefEntityProperty<Unit> UnitProperty = P<MarkSnStandardDetailViewModel>.RegisterRef(e => e.Unit, UnitIdProperty);

        public Unit Unit
        {
            get { return GetRefEntity(UnitProperty); }
            set { SetRefEntity(UnitProperty, value); }
        }
        /// <summary>
        /// 数字精度
        /// </summary>
        [Label("数字精度")]
        public static readonly Property<int> AccuracyProperty = P<MarkSnStandardDetailViewModel>.Register(e => e.Accuracy);
        public int Accuracy
        {
            get { return GetProperty(AccuracyProperty); }
            set { SetProperty(AccuracyProperty, value); }
        }

        [Label("检测设备名称")]
        public static readonly Property<string> CheckEquipNamesProperty = P<MarkSnStandardDetailViewModel>.Register(e => e.CheckEquipNames);

        public string CheckEquipNames
        {
            get { return this.GetProperty(CheckEquipNamesProperty); }
            set { this.SetProperty(CheckEquipNamesProperty, value); }
        }

        [Label("检测设备编码")]
        public static readonly Property<string> CheckEquipCodesProperty = P<MarkSnStandardDetailViewModel>.Register(e => e.CheckEquipCodes);
        public string CheckEquipCodes
        {
            get { return this.GetProperty(CheckEquipCodesProperty); }
            set { this.SetProperty(CheckEquipCodesProperty, value); }
        }


        [Label("检测依据")]
        public static readonly Property<string> InspectionBasisProperty = P<MarkSnStandardDetailViewModel>.Register(e => e.InspectionBasis);

        public string InspectionBasis
        {
            get { return this.GetProperty(InspectionBasisProperty); }
            set { this.SetProperty(InspectionBasisProperty, value); }
        }

        #region event
        /// <summary>
        /// Only a change to Value triggers a recompute; later edits to the limits or comparison
        /// codes leave InspectionResult unchanged until Value changes again.
        /// </summary>
        protected override void OnPropertyChanged(CYVIVO.ManagedProperty.ManagedPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if(e.Property == ValueProperty && e.NewValue != e.OldValue)
            {
                // Checks run in order and the first match wins: upper rules, then lower rules,
                // otherwise Success. A lifted comparison with a null limit is false, so a missing
                // limit never fails. Example: LimitMaxCompare 2, LimitMax 10 and Value 10 give 10
                // > 10, which is false; then LimitLowCompare 4 with LimitLow 5 gives 10 < 5, also
                // false, so the result is Success. With LimitMaxCompare 1, Value 10 would give
                // Fail.
                if (Value == null)
                    InspectionResult = null;
                else if (LimitMaxCompare == 1 && Value >= LimitMax)
                    InspectionResult = CYVIVO.Common.InspectionResult.Fail;
                else if (LimitMaxCompare == 2 && Value > LimitMax)
                    InspectionResult = CYVIVO.Common.InspectionResult.Fail;
                else if (LimitLowCompare == 3 && Value <= LimitLow)
                    InspectionResult = CYVIVO.Common.InspectionResult.Fail;
                else if (LimitLowCompare == 4 && Value < LimitLow)
                    InspectionResult = CYVIVO.Common.InspectionResult.Fail;
                else
                    InspectionResult = CYVIVO.Common.InspectionResult.Success;
            }
        }
        #endregion
    }
}
