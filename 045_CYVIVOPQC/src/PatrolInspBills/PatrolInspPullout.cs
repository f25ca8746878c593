/*
 * Defines the pullout-force inspection record, kept as a child entity of a patrol inspection bill
 * and extending MultiDefectBill. Every value lives in a framework-registered property, read and
 * written through GetProperty and SetProperty rather than through fields. The parent bill is a
 * strong reference by double id, while the inspector is a weak, nullable reference to Employee.
 * Sample and whole-roll weights, dry glue quantities, ten measured values kept as strings, their
 * average and the judgments sit beside lower and upper limits for glue and pullout. GlueStandard
 * and PulloutStandard are registered read-only, with delegates that call GetGlueStandard and
 * GetPulloutStandard to turn those limits into display text.
 */
using System;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using CYVIVO.Resources.Employees;

namespace CYVIVO.PQC.PatrolInspBills
{
    /// <summary>
    /// 拔脱力实体
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("拔脱力")]
    public class PatrolInspPullout : MultiDefectBill
    {
        #region Property

        /// <summary>
        /// 巡检单ID
        /// </summary>
        [Label("巡检单")]
        public static readonly IRefIdProperty PatrolInspBillIdProperty =
            P<PatrolInspPullout>.RegisterRefId<double>(e => e.PatrolInspBillId, ReferenceType.Strong);

        /// <summary>
        /// 巡检单ID
        /// </summary>
        public double PatrolInspBillId { get => GetRefId(PatrolInspBillIdProperty); set => SetRefId(PatrolInspBillIdProperty, value); }

        /// <summary>
        /// 巡检单
        /// </summary>
        public static readonly RefEntityProperty<PatrolInspBill> PatrolInspBillProperty =
            P<PatrolInspPullout>.RegisterRef(e => e.PatrolInspBill, PatrolInspBillIdProperty);

        /// <summary>
        /// 巡检单
        /// </summary>
        public PatrolInspBill PatrolInspBill { get => GetRefEntity(PatrolInspBillProperty); set => SetRefEntity(PatrolInspBillProperty, value); }


        /// <summary>
        /// 检验时间
        /// </summary>
        [Label("检验时间")]
        public static readonly Property<DateTime?> InspectDateProperty =
            P<PatrolInspPullout>.Register(e => e.InspectDate);

        /// <summary>
        /// 检验时间
        /// </summary>
        public DateTime? InspectDate { get { return GetProperty(InspectDateProperty); } set { SetProperty(InspectDateProperty, value); } }

        /// <summary>
        /// 取样位置
        /// </summary>
        [Label("取样位置")]
        public static readonly Property<string> SampleLocationProperty =
            P<PatrolInspPullout>.Register(e => e.SampleLocation);

        /// <summary>
        /// 取样位置
        /// </summary>
        public string SampleLocation { get { return GetProperty(SampleLocationProperty); } set { SetProperty(SampleLocationProperty, value); } }


        /// <summary>
        /// 样块重量
        /// </summary>
        [Label("样块重量")]
        public static readonly Property<decimal?> WeightProperty =
            P<PatrolInspPullout>.Register(e => e.Weight);

        /// <summary>
        /// 样块重量
        /// </summary>
        public decimal? Weight { get { return GetProperty(WeightProperty); } set { SetProperty(WeightProperty, value); } }

        /// <summary>
        /// 干胶量
        /// </summary>
        [Label("干胶量")]
        public static readonly Property<decimal?> DryGlueQtyProperty =
            P<PatrolInspPullout>.Register(e => e.DryGlueQty);

        /// <summary>
        /// 干胶量
        /// </summary>
        public decimal? DryGlueQty { get { return GetProperty(DryGlueQtyProperty); } set { SetProperty(DryGlueQtyProperty, value); } }

        /// <summary>
        /// 整卷重量
        /// </summary>
        [Label("整卷重量")]
        public static readonly Property<decimal?> AllWeightProperty =
            P<PatrolInspPullout>.Register(e => e.AllWeight);

        /// <summary>
        /// 整卷重量
        /// </summary>
        public decimal? AllWeight { get { return GetProperty(AllWeightProperty); } set { SetProperty(AllWeightProperty, value); } }

        /// <summary>
        /// 整卷干胶量
        /// </summary>
        [Label("整卷干胶量")]
        public static readonly Property<decimal?> AllDryGlueQtyProperty =
            P<PatrolInspPullout>.Register(e => e.AllDryGlueQty);

        /// <summary>
        /// 整卷干胶量
        /// </summary>
        public decimal? AllDryGlueQty { get { return GetProperty(AllDryGlueQtyProperty); } set { SetProperty(AllDryGlueQtyProperty, value); } }

        /// <summary>
        /// 测量值1
        /// </summary>
        [Label("测量值1")]
        public static readonly Property<string> TestValueProperty =
            P<PatrolInspPullout>.Register(e => e.TestValue);

        /// <summary>
        /// 测量值1
        /// </summary>
        public string TestValue { get { return GetProperty(TestValueProperty); } set { SetProperty(TestValueProperty, value); } }

        /// <summary>
        /// 测量值2
        /// </summary>
        [Label("测量值2")]
        public static readonly Property<string> TestValue2Property =
            P<PatrolInspPullout>.Register(e => e.TestValue2);

        /// <summary>
        /// 测量值2
        /// </summary>
        public string TestValue2 { get { return GetProperty(TestValue2Property); } set { SetProperty(TestValue2Property, value); } }

        /// <summary>
        /// 测量值3
        /// </summary>
        [Label("测量值3")]
        public static readonly Property<string> TestValue3Property =
            P<PatrolInspPullout>.Register(e => e.TestValue3);

        /// <summary>
        /// 测量值3
        /// </summary>
        public string TestValue3 { get { return GetProperty(TestValue3Property); } set { SetProperty(TestValue3Property, value); } }

        /// <summary>
        /// 测量值4
        /// </summary>
        [Label("测量值4")]
        public static readonly Property<string> TestValue4Property =
            P<PatrolInspPullout>.Register(e => e.TestValue4);

        /// <summary>
        /// 测量值4
        /// </summary>
        public string TestValue4 { get { return GetProperty(TestValue4Property); } set { SetProperty(TestValue4Property, value); } }

        /// <summary>
        /// 测量值5
        /// </summary>
        [Label("测量值5")]
        public static readonly Property<string> TestValue5Property =
            P<PatrolInspPullout>.Register(e => e.TestValue5);

        /// <summary>
        /// 测量值5
        /// </summary>
        public string TestValue5 { get { return GetProperty(TestValue5Property); } set { SetProperty(TestValue5Property, value); } }

        /// <summary>
        /// 测量值6
        /// </summary>
        [Label("测量值6")]
        public static readonly Property<string> TestValue6Property =
            P<PatrolInspPullout>.Register(e => e.TestValue6);

        /// <summary>
        /// 测量值6
        /// </summary>
        public string TestValue6 { get { return GetProperty(TestValue6Property); } set { SetProperty(TestValue6Property, value); } }

        /// <summary>
        /// 测量值7
        /// </summary>
        [Label("测量值7")]
        public static readonly Property<string> TestValue7Property =
            P<PatrolInspPullout>.Register(e => e.TestValue7);

        /// <summary>
        /// 测量值7
        /// </summary>
        public string TestValue7 { get { return GetProperty(TestValue7Property); } set { SetProperty(TestValue7Property, value); } }

        /// <summary>
        /// 测量值8
        /// </summary>
        [Label("测量值8")]
        public static readonly Property<string> TestValue8Property =
            P<PatrolInspPullout>.Register(e => e.TestValue8);

        /// <summary>
        /// 测量值8
        /// </summary>
        public string TestValue8 { get { return GetProperty(TestValue8Property); } set { SetProperty(TestValue8Property, value); } }

        /// <summary>
        /// 测量值9
        /// </summary>
        [Label("测量值9")]
        public static readonly Property<string> TestValue9Property =
            P<PatrolInspPullout>.Register(e => e.TestValue9);

        /// <summary>
        /// 测量值9
        /// </summary>
        public string TestValue9 { get { return GetProperty(TestValue9Property); } set { SetProperty(TestValue9Property, value); } }

        /// <summary>
        /// 测量值10
        /// </summary>
        [Label("测量值10")]
        public static readonly Property<string> TestValue10Property =
            P<PatrolInspPullout>.Register(e => e.TestValue10);

        /// <summary>
        /// 测量值10
        /// </summary>
        public string TestValue10 { get { return GetProperty(TestValue10Property); } set { SetProperty(TestValue10Property, value); } }

        /// <summary>
        /// 平均值
        /// </summary>
        [Label("平均值")]
        public static readonly Property<decimal?> AvgValueProperty =
            P<PatrolInspPullout>.Register(e => e.AvgValue);

        /// <summary>
        /// 平均值
        /// </summary>
        public decimal? AvgValue { get { return GetProperty(AvgValueProperty); } set { SetProperty(AvgValueProperty, value); } }

        /// <summary>
        /// 平均值判定
        /// </summary>
        [Label("平均值判定")]
        public static readonly Property<bool?> AvgJudgeProperty =
        P<PatrolInspPullout>.Register(e => e.AvgJudge);

        /// <summary>
        /// 平均值判定
        /// </summary>
        public bool? AvgJudge { get => GetProperty(AvgJudgeProperty); set => SetProperty(AvgJudgeProperty, value); }


        /// <summary>
        /// 判定
        /// </summary>
        [Label("判定")]
        public static readonly Property<InspectionResult?> InspectionResultProperty =
            P<PatrolInspPullout>.Register(e => e.InspectionResult);

        /// <summary>
        /// 判定
        /// </summary>
        public InspectionResult? InspectionResult { get { return GetProperty(InspectionResultProperty); } set { SetProperty(InspectionResultProperty, value); } }


        /// <summary>
        /// 检验员ID
        /// </summary>
        [Label("检验员")]
        public static readonly IRefIdProperty InspectorIdProperty =
            P<PatrolInspPullout>.RegisterRefId<double>(e => e.InspectorId, ReferenceType.Weak);

        /// <summary>
        /// 检验员ID
        /// </summary>
        public double? InspectorId { get => GetRefNullableId(InspectorIdProperty); set => SetRefNullableId(InspectorIdProperty, value); }

        /// <summary>
        /// 检验员
        /// </summary>
        public static readonly RefEntityProperty<Employee> InspectorProperty =
            P<PatrolInspPullout>.RegisterRef(e => e.Inspector, InspectorIdProperty);

        /// <summary>
        /// 检验员
        /// </summary>
        public Employee Inspector { get => GetRefEntity(InspectorProperty); set => SetRefEntity(InspectorProperty, value); }

        /// <summary>
        /// 胶量上限
        /// </summary>
        [Label("胶量上限")]
        public static readonly Property<decimal?> GlueMaxLimitProperty =
            P<PatrolInspPullout>.Register(e => e.GlueMaxLimit);

        /// <summary>
        /// 胶量上限
        /// </summary>
        public decimal? GlueMaxLimit { get { return GetProperty(GlueMaxLimitProperty); } set { SetProperty(GlueMaxLimitProperty, value); } }

        /// <summary>
        /// 胶量下限
        /// </summary>
        [Label("胶量下限")]
        public static readonly Property<decimal?> GlueMinLimitProperty =
            P<PatrolInspPullout>.Register(e => e.GlueMinLimit);

        /// <summary>
        /// 胶量下限
        /// </summary>
        public decimal? GlueMinLimit { get { return GetProperty(GlueMinLimitProperty); } set { SetProperty(GlueMinLimitProperty, value); } }

        /// <summary>
        /// 拔脱力上限
        /// </summary>
        [Label("拔脱力上限")]
        public static readonly Property<decimal?> PulloutMaxLimitProperty =
            P<PatrolInspPullout>.Register(e => e.PulloutMaxLimit);

        /// <summary>
        /// 拔脱力上限
        /// </summary>
        public decimal? PulloutMaxLimit { get { return GetProperty(PulloutMaxLimitProperty); } set { SetProperty(PulloutMaxLimitProperty, value); } }

        /// <summary>
        /// 拔脱力下限
        /// </summary>
        [Label("拔脱力下限")]
        public static readonly Property<decimal?> PulloutMinLimitProperty =
            P<PatrolInspPullout>.Register(e => e.PulloutMinLimit);

        /// <summary>
        /// 拔脱力下限
        /// </summary>
        public decimal? PulloutMinLimit { get { return GetProperty(PulloutMinLimitProperty); } set { SetProperty(PulloutMinLimitProperty, value); } }

        /// <summary>
        /// 胶量标准
        /// </summary>
        [Label("胶量标准")]
        public static readonly Property<string> GlueStandardProperty =
            P<PatrolInspPullout>.RegisterReadOnly(e => e.GlueStandard, (PatrolInspPullout p) => p.GetGlueStandard());

        /// <summary>
        /// 胶量标准
        /// </summary>
        public string GlueStandard { get { return GetProperty(GlueStandardProperty); } }

        /// <summary>
        /// 获取胶量标准
        /// </summary>
        /// <returns></returns>
        public string GetGlueStandard()
        {
            if (GlueMinLimit.HasValue && GlueMaxLimit.HasValue)
                return $"≥{Convert.ToDouble(this.GlueMinLimit)} ≤{Convert.ToDouble(this.GlueMaxLimit)}";
            else if (GlueMinLimit.HasValue)
                return $"≥{Convert.ToDouble(this.GlueMinLimit)}";
            else if (GlueMaxLimit.HasValue)
                return $"≤{Convert.ToDouble(this.GlueMaxLimit)}";
            else
                return null;
        }

        /// <summary>
        /// 拔脱力标准
        /// </summary>
        [Label("拔脱力标准")]
        public static readonly Property<string> PulloutStandardProperty =
            P<PatrolInspPullout>.RegisterReadOnly(e => e.PulloutStandard, (PatrolInspPullout p) => p.GetPulloutStandard());

        /// <summary>
        /// 拔脱力标准
        /// </summary>
        public string PulloutStandard { get { return GetProperty(PulloutStandardProperty); } }

        /// <summary>
        /// 获取拔脱力标准
        /// </summary>
        /// <returns></returns>
        public string GetPulloutStandard()
        {
            // Uses the same branching as GetGlueStandard, applied to the pullout limits.
            // PulloutMinLimit 30.00 with no maximum skips the two-sided branch, matches the
            // minimum-only branch and returns "≥30". Limits of 30.00 and 45.5 return "≥30 ≤45.5".
            // With neither limit set it returns null, which PulloutStandard then holds. Only the
            // two limit properties are read, so the text never depends on the measured values or
            // AvgValue.
            if (PulloutMinLimit.HasValue && PulloutMaxLimit.HasValue)
                return $"≥{Convert.ToDouble(this.PulloutMinLimit)} ≤{Convert.ToDouble(this.PulloutMaxLimit)}";
            else if (PulloutMinLimit.HasValue)
                return $"≥{Convert.ToDouble(this.PulloutMinLimit)}";
            else if (PulloutMaxLimit.HasValue)
                return $"≤{Convert.ToDouble(this.PulloutMaxLimit)}";
            else
                return null;
        }

        /// <summary>
        /// 是否适用
        /// </summary>
        [Label("是否适用")]
        public static readonly Property<bool> IsSuitableProperty =
            P<PatrolInspPullout>.Register(e => e.IsSuitable);

        /// <summary>
        /// 是否适用
        /// </summary>
        public bool IsSuitable
        {
            // Backed by a non-nullable bool, so unlike AvgJudge or InspectionResult this flag has
            // no unset state: a row is either marked applicable or not.
            get { return GetProperty(IsSuitableProperty); }
            set { SetProperty(IsSuitableProperty, value); }
        }

        /// <summary>
        /// 是否必检
        /// </summary>
        [Label("是否必检")]
        public static readonly Property<bool> IsEnableProperty =
            P<PatrolInspPullout>.Register(e => e.IsEnable);

        /// <summary>
        /// 是否必检
        /// </summary>
        public bool IsEnable
        {
            // Also a plain bool with no null state, marking whether this check is mandatory; no
            // code in this class reads it.
            get { return GetProperty(IsEnableProperty); }
            set { SetProperty(IsEnableProperty, value); }
        }

        /// <summary>
        /// 缺陷描述
        /// </summary>
        [Label("缺陷描述")]
        public static readonly Property<string> DefectDescProperty =
            P<PatrolInspPullout>.Register(e => e.DefectDesc);

        /// <summary>
        /// 缺陷描述
        /// </summary>
        public string DefectDesc { get { return GetProperty(DefectDescProperty); } set { SetProperty(DefectDescProperty, value); } }

        #endregion Property


    }
}
