/*
 * Defines one stored per-sample result row of a process inspection bill. Each row links to its
 * parent bill through SamplingBillId and stores a sample code, an inspection item, one reading,
 * the outcome, a check tag and a note. DataTraceSamplingInspBillDtl spreads up to eight readings
 * over Value1 through Value8 on one row per item. Here each reading is its own row, told apart by
 * SampleCode and InspectionItem, though nothing enforces that pair to be unique. Properties read
 * and write through static descriptors registered with P<DataTraceSamplingInspBillValue>, which
 * DataTraceSamplingInspBillValueConfig maps to columns.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
namespace CYVIVO.DataTrace.Business.DataTraceSamplingInspBills
{
    using CYVIVO.Common;
    using CYVIVO.Defects.InspectionItems;
    using System;

    /// <summary>
    /// 追溯-检验记录结果明细
    /// </summary>
    [Serializable, RootEntity, Label("追溯-过程检验记录明细")]
    public class DataTraceSamplingInspBillValue : DataEntity
    {
        #region 属性
        /// <summary>
        /// 过程检验记录
        /// </summary>
        [Label("过程检验记录")]
        public static readonly IRefIdProperty SamplingBillIdProperty = P<DataTraceSamplingInspBillValue>.RegisterRefId(e => e.SamplingBillId, ReferenceType.Strong);
        /// <summary>
        /// 过程检验记录Id
        /// </summary>
        [Label("过程检验记录")]
        public double SamplingBillId
        {
            // Reads the parent bill ID through the Strong reference descriptor, the same value
            // SamplingBill resolves from.
            get { return GetRefId(SamplingBillIdProperty); }
            set { SetRefId(SamplingBillIdProperty, value); }
        }
        /// <summary>
        /// Builds the navigation on SamplingBillIdProperty, so SamplingBill and SamplingBillId
        /// describe one reference.
        /// </summary>
        public static readonly RefEntityProperty<DataTraceSamplingInspBill> SamplingBillProperty = P<DataTraceSamplingInspBillValue>.RegisterRef(e => e.SamplingBill, SamplingBillIdProperty);
        /// <summary>
        /// 过程检验记录
        /// </summary>
        [Label("过程检验记录")]
        public DataTraceSamplingInspBill SamplingBill
        {
            get { return GetRefEntity(SamplingBillProperty); }
            set { SetRefEntity(SamplingBillProperty, value); }
        }

        /// <summary>
        /// 样本编号
        /// </summary>
        [Label("样本编号")]
        public static readonly Property<string> SampleCodeProperty = P<DataTraceSamplingInspBillValue>.Register(e => e.SampleCode);
        /// <summary>
        /// 样本编号
        /// </summary>
        [Label("样本编号")]
        public string SampleCode
        {
            // SampleCode is free text, and nothing here requires it to be unique within a bill.
            get { return GetProperty(SampleCodeProperty); }
            set { SetProperty(SampleCodeProperty, value); }
        }

        /// <summary>
        /// 检验项目
        /// </summary>
        [Label("检验项目")]
        public static readonly Property<string> InspectionItemProperty = P<DataTraceSamplingInspBillValue>.Register(e => e.InspectionItem);
        /// <summary>
        /// 检验项目
        /// </summary>
        [Label("检验项目")]
        public string InspectionItem
        {
            get { return GetProperty(InspectionItemProperty); }
            set { SetProperty(InspectionItemProperty, value); }
        }

        /// <summary>
        /// 检验数值
        /// </summary>
        [Label("检验数值")]
        public static readonly Property<string> ValueProperty = P<DataTraceSamplingInspBillValue>.Register(e => e.Value);
        /// <summary>
        /// 检验数值
        /// </summary>
        [Label("检验数值")]
        public string Value
        {
            // The reading is text, so "0.5" and "0.50" are stored as different strings. Parse the
            // value before comparing it numerically.
            get { return GetProperty(ValueProperty); }
            set { SetProperty(ValueProperty, value); }
        }

        /// <summary>
        /// 检验结果
        /// </summary>
        [Label("检验结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty = P<DataTraceSamplingInspBillValue>.Register(e => e.InspectionResult);
        /// <summary>
        /// 检验结果
        /// </summary>
        [Label("检验结果")]
        public InspectionResult? InspectionResult
        {
            // Nullable, so a sample row may carry no outcome, and null must be handled apart from
            // every enum value.
            get { return GetProperty(InspectionResultProperty); }
            set { SetProperty(InspectionResultProperty, value); }
        }
        /// <summary>
        /// 结果类型
        /// </summary>
        [Label("结果类型")]
        public static readonly Property<CheckTag> CheckTagProperty = P<DataTraceSamplingInspBillValue>.Register(e => e.CheckTag);
        /// <summary>
        /// 结果类型
        /// </summary>
        [Label("结果类型")]
        public CheckTag CheckTag
        {
            // Not nullable, unlike InspectionResult, so it cannot signal "not set" with null.
            get { return GetProperty(CheckTagProperty); }
            set { SetProperty(CheckTagProperty, value); }
        }
        /// <summary>
        /// 问题描述备注
        /// </summary>
        [Label("问题描述备注")]
        public static readonly Property<string> CommentProperty = P<DataTraceSamplingInspBillValue>.Register(e => e.Comment);
        /// <summary>
        /// 问题描述备注
        /// </summary>
        [Label("问题描述备注")]
        public string Comment
        {
            get { return GetProperty(CommentProperty); }
            set { SetProperty(CommentProperty, value); }
        }
        #endregion
    }
}
