/*
 * Defines one inspection-item row recorded against a finished-product inspection sample, built on
 * BillDetailBase, and sets up its storage. As in the sample entity, each value is a registered
 * static property read and written through the framework accessors. A detail links to its owning
 * FinInspSample through a parent reference, and optionally to a Process through a normal nullable
 * reference. It holds a quantitative CheckValue and a qualitative QuaVal, both nullable.
 * FinInspSampleDetailConfig maps the row to PQC_FIN_SAMP_DTL, leaves three joined-text properties
 * unmapped and widens several inherited text columns.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Tech.Processs;
using CYVIVO.QMS;
using CYVIVO.QMS.Common;
using CYVIVO.EventMessages;
using CYVIVO.WorkBenchCommon;

namespace CYVIVO.PQC.FinInspBills {
    /// <summary>
    ///     成品检验单序列号明细
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("成品检验单序列号明细")]
    [DisplayMember("InspectItemName")]
    public class FinInspSampleDetail : BillDetailBase {

        #region 扩展属性

        /// <summary>
        ///     工序
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<FinInspSampleDetail>.RegisterRefId(e => e.ProcessId, ReferenceType.Normal);
        /// <summary>
        /// Nullable because the process link is optional, so null means no process is linked. It
        /// uses GetRefNullableId/SetRefNullableId instead of the non-nullable accessors used for
        /// the parent id.
        /// </summary>
        public double? ProcessId {
            get { return GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }
        public static readonly RefEntityProperty<Process> ProcessProperty = P<FinInspSampleDetail>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }
        /// <summary>
        ///     成品检验样本
        /// </summary>
        [Label("成品检验样本")]
        public static readonly IRefIdProperty FinInspSampleIdProperty = P<FinInspSampleDetail>.RegisterRefId(e => e.FinInspSampleId, ReferenceType.Parent);
        /// <summary>
        /// Parent id back to the owning sample and the counterpart of FinInspSample.DetailList.
        /// Like FinInspSample.FinInspBillId, it is a non-nullable double.
        /// </summary>
        public double FinInspSampleId {
            get { return GetRefId(FinInspSampleIdProperty); }
            set { SetRefId(FinInspSampleIdProperty, value); }
        }

        /// <summary>
        ///     引用成品检验样本的对象
        /// </summary>
        public static readonly RefEntityProperty<FinInspSample> FinInspSampleProperty = P<FinInspSampleDetail>.RegisterRef(e => e.FinInspSample, FinInspSampleIdProperty);
        public FinInspSample FinInspSample {
            get { return GetRefEntity(FinInspSampleProperty); }
            set { SetRefEntity(FinInspSampleProperty, value); }
        }

        /// <summary>
        ///     定量测试值
        /// </summary>
        [Label("定量测试值")]
        public static readonly Property<decimal?> CheckValueProperty = P<FinInspSampleDetail>.Register(e => e.CheckValue);
        /// <summary>
        /// Nullable, so an item with no measured number stays null rather than reading as zero.
        /// </summary>
        public decimal? CheckValue {
            get { return GetProperty(CheckValueProperty); }
            set { SetProperty(CheckValueProperty, value); }
        }
        /// <summary>
        ///     定性属性
        /// </summary>
        [Label("测试值")]
        public static readonly Property<QualifiedMode?> QuaValProperty = P<FinInspSampleDetail>.Register(e => e.QuaVal);
        /// <summary>
        /// Nullable qualitative counterpart to CheckValue, for items judged by kind rather than by
        /// a measured number.
        /// </summary>
        public QualifiedMode? QuaVal {
            get { return GetProperty(QuaValProperty); }
            set { SetProperty(QuaValProperty, value); }
        }
        /// <summary>
        ///     不合格测量值
        /// </summary>
        [Label("不合格测量值")]
        public static readonly Property<string> JoinCheckValuessProperty = P<FinInspSampleDetail>.Register(e => e.JoinCheckValues);
        /// <summary>
        /// The config excludes JoinCheckValuessProperty from column mapping, so this string gets no
        /// column in PQC_FIN_SAMP_DTL.
        /// </summary>
        public string JoinCheckValues {
            get { return GetProperty(JoinCheckValuessProperty); }
            set { SetProperty(JoinCheckValuessProperty, value); }
        }
        /// <summary>
        ///     检测设备
        /// </summary>
        [Label("检测设备")]
        public static readonly Property<string> CheckEquipCodesProperty = P<FinInspSampleDetail>.Register(e => e.CheckEquipCodes);
        /// <summary>
        /// Equipment codes and CheckEquipNames are separate plain strings, and nothing here keeps
        /// the two in step.
        /// </summary>
        public string CheckEquipCodes {
            get { return GetProperty(CheckEquipCodesProperty); }
            set { SetProperty(CheckEquipCodesProperty, value); }
        }
        /// <summary>
        ///     设备名称
        /// </summary>
        [Label("设备名称")]
        public static readonly Property<string> CheckEquipNamesProperty = P<FinInspSampleDetail>.Register(e => e.CheckEquipNames);
        public string CheckEquipNames {
            get { return GetProperty(CheckEquipNamesProperty); }
            set { SetProperty(CheckEquipNamesProperty, value); }
        }

        #endregion 扩展属性

        /// <summary>
        /// Returns null instead of a list, so this detail type supplies no check-value child list
        /// to code that reads CheckValueList through the base type.
        /// </summary>
        public override EntityList CheckValueList => null;

        /// <summary>
        /// 问题类型
        /// </summary>
        [Label("问题类型")]
        public static readonly Property<string> ProblemTypeProperty = P<FinInspSampleDetail>.Register(e => e.ProblemType);
        /// <summary>
        /// Declared outside the 扩展属性 region but not excluded in the config, so
        /// MapAllPropertiesExcept maps it to a column like the others.
        /// </summary>
        public string ProblemType
        {
            get { return GetProperty(ProblemTypeProperty); }
            set { SetProperty(ProblemTypeProperty, value); }
        }

    }
    #region 元数据定义
    internal class FinInspSampleDetailConfig : EntityConfig<FinInspSampleDetail> {
        protected override void ConfigMeta() {
            // JoinDefectCodes and JoinDefectCodeDescriptions are not declared in this class, so
            // they are reached through BillDetailBase. Together with JoinCheckValues they are the
            // only properties this call excludes from columns.
            Meta.MapTable("PQC_FIN_SAMP_DTL").MapAllPropertiesExcept(FinInspSampleDetail.JoinDefectCodesProperty, FinInspSampleDetail.JoinDefectCodeDescriptionsProperty, FinInspSampleDetail.JoinCheckValuessProperty);
            // Phantoms are disabled for detail rows, the reverse of the sample configuration.
            Meta.DisablePhantoms();
            // Widens columns of inherited text properties. DefectDescription, InspectionBasis and
            // TechnicalRequirements get 2000, Remark gets 400, and DefectCodes gets 4000, the
            // widest.
            Meta.Property(FinInspSampleDetail.DefectDescriptionProperty).ColumnMeta.HasLength(2000);
            Meta.Property(FinInspSampleDetail.RemarkProperty).ColumnMeta.HasLength(400);
            Meta.Property(FinInspSampleDetail.InspectionBasisProperty).ColumnMeta.HasLength(2000);
            Meta.Property(FinInspSampleDetail.TechnicalRequirementsProperty).ColumnMeta.HasLength(2000);
            Meta.Property(FinInspSampleDetail.DefectCodesProperty).ColumnMeta.HasLength(4000);
        }
    }

    #endregion 元数据定义
}
