/*
 * Describes how patrol inspection bill detail entities are stored in the PQC_PATROL_INSP_BILL_DTL
 * table: computed properties are left unmapped, the five sampling fields are made optional and
 * several text columns get size limits. ConfigMeta and AddValidations work as a pair, since
 * relaxing the sampling fields at column level without also clearing their validation rules, or
 * the other way round, would leave those fields half required.
 */
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.QMS;
using CYVIVO.QMS.Common;
using CYVIVO.WorkFlow.Base;
using CYVIVO.QMS.WorkOrders;
using CYVIVO.Resources.Enterprises;


namespace CYVIVO.PQC.PatrolInspBills
{
    #region Config
    class PatrolInspBillDetailConfig : EntityConfig<PatrolInspBillDetail>
    {
        /// <summary> 映射对象到表 </summary>
        protected override void ConfigMeta()
        {
            // The excluded properties are left out of column mapping, so loading and saving the
            // table neither reads nor writes columns for them.
            Meta.MapTable("PQC_PATROL_INSP_BILL_DTL")
                .MapAllPropertiesExcept(
                //虚拟属性
                PatrolInspBillDetail.DefectTotalQtyProperty,
                PatrolInspBillDetail.JoinDefectDescriptionsProperty,
                PatrolInspBillDetail.JoinDefectCodesProperty,
                PatrolInspBillDetail.JoinDefectCodeDescriptionsProperty,
                PatrolInspBillDetail.JoinCheckValuessProperty);

            // SamplingStepId, SamplingMode, SamplingQty, Ac and Re are made nullable columns here;
            // AddValidations clears the rules for the same five properties, so the two lists must
            // change together.
            Meta.Property(BillDetailCore.SamplingStepIdProperty).ColumnMeta.IsRequired = false;
            Meta.Property(BillDetailCore.SamplingModeProperty).ColumnMeta.IsRequired = false;
            Meta.Property(BillDetailCore.SamplingQtyProperty).ColumnMeta.IsRequired = false;
            Meta.Property(BillDetailCore.AcProperty).ColumnMeta.IsRequired = false;
            Meta.Property(BillDetailCore.ReProperty).ColumnMeta.IsRequired = false;

            // Text columns are given fixed maximum lengths, e.g. defect codes may hold up to 4000
            // characters and remarks up to 400.
            Meta.Property(BillDetailBase.DefectDescriptionProperty).ColumnMeta.HasLength(2000);
            Meta.Property(BillDetailBase.RemarkProperty).ColumnMeta.HasLength(400);
            Meta.Property(BillDetailBase.InspectionBasisProperty).ColumnMeta.HasLength(2000);
            Meta.Property(BillDetailBase.TechnicalRequirementsProperty).ColumnMeta.HasLength(2000);
            Meta.Property(BillDetailBase.DefectCodesProperty).ColumnMeta.HasLength(4000);

            // IgnoreFK is applied to the same sampling step column that was made optional above.
            Meta.Property(BillDetailCore.SamplingStepIdProperty).ColumnMeta.IgnoreFK();
            Meta.DisablePhantoms();
        }

        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);
            // This runs after base.AddValidations so the rules the base declares for these
            // sampling properties are removed, not added back afterward.
            rules.ClearRules(BillDetailCore.SamplingStepIdProperty);
            rules.ClearRules(BillDetailCore.SamplingModeProperty);
            rules.ClearRules(BillDetailCore.SamplingQtyProperty);
            rules.ClearRules(BillDetailCore.AcProperty);
            rules.ClearRules(BillDetailCore.ReProperty);
        }
    }
    #endregion
}
