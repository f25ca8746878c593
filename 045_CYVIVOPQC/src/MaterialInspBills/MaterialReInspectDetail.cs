/*
 * Describes one re-inspection line of a material inspection bill. It holds the item's optional
 * process, its owning MaterialInspBill, and the measured values as a lazily loaded list of
 * MaterialReInspVal rows. It also holds result fields such as the average, grade, specification
 * value and whether the average decides the result. Three report helper fields exist only in
 * memory, because the config leaves them out of table PQC_MATE_INSP_RE_DTL. The column setup and
 * the validation setup both relax the same five sampling fields inherited from BillDetailCore, so
 * re-inspection rows can be saved without sampling data.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;

using CYVIVO.Tech.Processs;
using CYVIVO.QMS.Common;
using CYVIVO.QMS;

namespace CYVIVO.PQC.MaterialInspBills
{
    #region MaterialReInspectDetail
	/// <summary>
	/// PQC_MATE_INSP_RE_DTL, 复测明细, 生产原料检验
	/// </summary>
    [Serializable]
    [ChildEntity]
    [CYVIVO.ObjectModel.Label("复测明细")]
    [CYVIVO.ObjectModel.DisplayMember(nameof(InspectItemName))]
    public class MaterialReInspectDetail : BillDetailBase
    {
        #region Properties
        /// <summary>
        /// 工序ID
        /// </summary>
        [CYVIVO.ObjectModel.Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<MaterialReInspectDetail>.RegisterRefId<double>(e => e.ProcessId, ReferenceType.Normal);

        /// <summary>
        /// 工序ID, 工序
        /// </summary>
        public double? ProcessId
        {
            // Nullable with a normal reference: a re-inspection line may have no process at all.
            get { return GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }

        public static readonly RefEntityProperty<CYVIVO.Tech.Processs.Process> ProcessProperty = P<MaterialReInspectDetail>.RegisterRef<CYVIVO.Tech.Processs.Process>(e => e.Process, ProcessIdProperty);

        /// <summary>
        /// 工序
        /// </summary>
        public CYVIVO.Tech.Processs.Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }
        /// <summary>
        /// 生产原料检验ID
        /// </summary>
        [CYVIVO.ObjectModel.Label("生产原料检验")]
        public static readonly IRefIdProperty MaterialInspBillIdProperty = P<MaterialReInspectDetail>.RegisterRefId<double>(e => e.MaterialInspBillId, ReferenceType.Parent);

        /// <summary>
        /// 生产原料检验ID, 生产原料检验
        /// </summary>
        public double MaterialInspBillId
        {
            // Parent reference with a non-nullable id: every line is owned by exactly one material
            // inspection bill.
            get { return GetRefId(MaterialInspBillIdProperty); }
            set { SetRefId(MaterialInspBillIdProperty, value); }
        }

        public static readonly RefEntityProperty<MaterialInspBill> MaterialInspBillProperty = P<MaterialReInspectDetail>.RegisterRef<MaterialInspBill>(e => e.MaterialInspBill, MaterialInspBillIdProperty);

        /// <summary>
        /// 生产原料检验
        /// </summary>
        public MaterialInspBill MaterialInspBill
        {
            get { return GetRefEntity(MaterialInspBillProperty); }
            set { SetRefEntity(MaterialInspBillProperty, value); }
        }

        /// <summary>
        /// 测试值明细
        /// </summary>
        [CYVIVO.ObjectModel.Label("测试值明细")]
        public static readonly ListProperty<EntityList<MaterialReInspVal>> ReValueListProperty = P<MaterialReInspectDetail>.RegisterList(e => e.ReValueList);

        /// <summary>
        /// 复测明细_测量值, 测试值明细
        /// </summary>
        public EntityList<MaterialReInspVal> ReValueList { get { return GetLazyList(ReValueListProperty); } }

        /// <summary>
        /// 生成报告检验项目缺陷数
        /// </summary>
        [CYVIVO.ObjectModel.Label("生成报告检验项目缺陷数")]
        public static readonly Property<decimal?> DefectTotalQtyProperty = P<MaterialReInspectDetail>.Register(e => e.DefectTotalQty);

        /// <summary>
        /// 生成报告检验项目缺陷数
        /// </summary>
        public decimal? DefectTotalQty
        {
            // Excluded from the table mapping, so a value set here lives only in memory and is
            // gone after the entity is reloaded.
            get { return GetProperty(DefectTotalQtyProperty); }
            set { SetProperty(DefectTotalQtyProperty, value); }
        }

        /// <summary>
        /// 生成报告检验项目缺陷描述
        /// </summary>
        [CYVIVO.ObjectModel.Label("生成报告检验项目缺陷描述")]
        public static readonly Property<string> JoinDefectDescriptionsProperty = P<MaterialReInspectDetail>.Register(e => e.JoinDefectDescriptions);

        /// <summary>
        /// 生成报告检验项目缺陷描述
        /// </summary>
        public string JoinDefectDescriptions
        {
            // Unlike DefectTotalQty and JoinCheckValues, this report field is not excluded from
            // the mapping and is stored in a column.
            get { return GetProperty(JoinDefectDescriptionsProperty); }
            set { SetProperty(JoinDefectDescriptionsProperty, value); }
        }

        /// <summary>
        /// 不合格测量值
        /// </summary>
        [CYVIVO.ObjectModel.Label("不合格测量值")]
        public static readonly Property<string> JoinCheckValuessProperty = P<MaterialReInspectDetail>.Register(e => e.JoinCheckValues);

        /// <summary>
        /// 不合格测量值
        /// </summary>
        public string JoinCheckValues
        {
            // Backed by JoinCheckValuessProperty, with its doubled s. Like DefectTotalQty, it is
            // excluded from the table.
            get { return GetProperty(JoinCheckValuessProperty); }
            set { SetProperty(JoinCheckValuessProperty, value); }
        }

        /// <summary>
        /// 是否可输入测量值
        /// </summary>
        [CYVIVO.ObjectModel.Label("是否可输入测量值")]
        public static readonly Property<bool> IsCheckValueProperty = P<MaterialReInspectDetail>.Register(e => e.IsCheckValue);

        /// <summary>
        /// 是否可输入测量值
        /// </summary>
        public bool IsCheckValue
        {
            // Also excluded from the table, so after a load it holds only its default until
            // something sets it again.
            get { return GetProperty(IsCheckValueProperty); }
            set { SetProperty(IsCheckValueProperty, value); }
        }

        /// <summary>
        /// 测量值
        /// </summary>
        [CYVIVO.ObjectModel.Label("测量值")]
        [MaxLength(2000)]
        public static readonly Property<string> CheckValuesProperty = P<MaterialReInspectDetail>.Register(e => e.CheckValues);

        /// <summary>
        /// 测量值
        /// </summary>
        public string CheckValues
        {
            // Limited to 2000 characters by the MaxLength attribute on its property.
            get { return GetProperty(CheckValuesProperty); }
            set { SetProperty(CheckValuesProperty, value); }
        }

        /// <summary>
        /// 平均值
        /// </summary>
        [CYVIVO.ObjectModel.Label("平均值")]
        public static readonly Property<decimal?> AvgValueProperty = P<MaterialReInspectDetail>.Register(e => e.AvgValue);

        /// <summary>
        /// 平均值
        /// </summary>
        public decimal? AvgValue
        {
            // Null when no average has been recorded.
            get { return GetProperty(AvgValueProperty); }
            set { SetProperty(AvgValueProperty, value); }
        }

        /// <summary>
        /// 等级
        /// </summary>
        [CYVIVO.ObjectModel.Label("等级")]
        public static readonly Property<InspItemGrade?> GradeProperty = P<MaterialReInspectDetail>.Register(e => e.Grade);

        /// <summary>
        /// 等级
        /// </summary>
        public InspItemGrade? Grade
        {
            get { return GetProperty(GradeProperty); }
            set { SetProperty(GradeProperty, value); }
        }

        /// <summary>
        /// 是否使用平均值计算结果
        /// </summary>
        [CYVIVO.ObjectModel.Label("是否使用平均值计算结果")]
        public static readonly Property<bool?> IsAvgResultProperty = P<MaterialReInspectDetail>.Register(e => e.IsAvgResult);

        /// <summary>
        /// 是否使用平均值计算结果
        /// </summary>
        public bool? IsAvgResult
        {
            // Three states: null means unset, which is distinct from an explicit false.
            get { return GetProperty(IsAvgResultProperty); }
            set { SetProperty(IsAvgResultProperty, value); }
        }

        /// <summary>
        /// 规格值
        /// </summary>
        [CYVIVO.ObjectModel.Label("规格值")]
        public static readonly Property<decimal?> StandardValProperty = P<MaterialReInspectDetail>.Register(e => e.StandardVal);

        /// <summary>
        /// 规格值
        /// </summary>
        public decimal? StandardVal
        {
            get { return GetProperty(StandardValProperty); }
            set { SetProperty(StandardValProperty, value); }
        }
        #endregion

        /// <summary>
        /// Exposes ReValueList through the base class's untyped list, so code typed against
        /// BillDetailBase reaches the re-inspection values. Reading it triggers the lazy load of
        /// that list.
        /// </summary>
        public override EntityList CheckValueList { get => ReValueList; }
    }
    #endregion

    #region MaterialReInspectDetailConfig
    internal class MaterialReInspectDetailConfig: EntityConfig<MaterialReInspectDetail>
    {
        /// <summary>
        /// Maps the entity to PQC_MATE_INSP_RE_DTL, then adjusts inherited column metadata: the
        /// sampling columns become optional and the text columns get explicit lengths.
        /// </summary>
        protected override void ConfigMeta()
        {
            //扩展属性不映射
            Meta.MapTable("PQC_MATE_INSP_RE_DTL")
                .MapAllPropertiesExcept(new IManagedProperty[]
                {
                    MaterialReInspectDetail.DefectTotalQtyProperty,
                    MaterialReInspectDetail.JoinCheckValuessProperty,
                    MaterialReInspectDetail.IsCheckValueProperty,
                });

            // These five sampling columns are the same five whose validation rules are cleared in
            // AddValidations. Relaxing only one side would leave either the column or the rules
            // still demanding a value.
            Meta.Property(BillDetailCore.SamplingStepIdProperty).ColumnMeta.IsRequired = false;
            Meta.Property(BillDetailCore.SamplingModeProperty).ColumnMeta.IsRequired = false;
            Meta.Property(BillDetailCore.SamplingQtyProperty).ColumnMeta.IsRequired = false;
            Meta.Property(BillDetailCore.AcProperty).ColumnMeta.IsRequired = false;
            Meta.Property(BillDetailCore.ReProperty).ColumnMeta.IsRequired = false;

            // Defect codes get the widest column at 4000 characters, and remark the narrowest at
            // 400.
            Meta.Property(BillDetailBase.DefectDescriptionProperty).ColumnMeta.HasLength(2000);
            Meta.Property(BillDetailBase.RemarkProperty).ColumnMeta.HasLength(400);
            Meta.Property(BillDetailBase.InspectionBasisProperty).ColumnMeta.HasLength(2000);
            Meta.Property(BillDetailBase.TechnicalRequirementsProperty).ColumnMeta.HasLength(2000);
            Meta.Property(BillDetailBase.DefectCodesProperty).ColumnMeta.HasLength(4000);
            // The sampling step column is marked to ignore its foreign key, consistent with it
            // being optional here.
            Meta.Property(BillDetailCore.SamplingStepIdProperty).ColumnMeta.IgnoreFK();

            Meta.DisablePhantoms();     //禁用所有幻影属性
        }

        /// <summary>
        /// Base rules must be added first so the clears below can remove the inherited ones.
        /// Clearing before the base call would leave those rules in place.
        /// </summary>
        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);

            // Removes every rule on these sampling fields, not just a required check, so values
            // that are present are no longer validated either.
            rules.ClearRules(BillDetailCore.SamplingStepIdProperty);
            rules.ClearRules(BillDetailCore.SamplingModeProperty);
            rules.ClearRules(BillDetailCore.SamplingQtyProperty);
            rules.ClearRules(BillDetailCore.AcProperty);
            rules.ClearRules(BillDetailCore.ReProperty);
        }
    }
    #endregion
}
