/*
 * Defines two child records that hang off an Improvement. RejectReason keeps the reason text,
 * time, node and operating employee for one rejection; SignatureInfo keeps the time, conclusion
 * and signer of one countersignature. Both link to their Improvement through an id registered with
 * ReferenceType.Parent, which matches their ChildEntity attribute, while their employee links use
 * ReferenceType.Normal. RejectReason also exposes OperatorName, a read-only value taken from its
 * linked Operator. Each entity has its own config class that maps it to a table and calls
 * MapAllProperties and EnablePhantoms; RejectReasonConfig also sets the reason column's length.
 */
using CYVIVO.CSM.Suppliers;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.PDCA.Common;
using CYVIVO.Resources.Employees;
using System;

namespace CYVIVO.PDCA.Report
{
    [Serializable]
    [ChildEntity]
    [Label("驳回原因")]
    [DisplayMember("Reason")]
    public class RejectReason : DataEntity
    {
        #region Reason
        /// <summary>
        /// Free text explaining one rejection. MaxLength declares a limit of 1000 on the property
        /// itself, apart from the column length that the config sets.
        /// </summary>
        [Label("驳回原因")]
        [MaxLength(1000)]
        public static readonly Property<string> ReasonProperty =
                    P<RejectReason>.Register(e => e.Reason);
        public string Reason
        {
            get { return GetProperty(ReasonProperty); }
            set { SetProperty(ReasonProperty, value); }
        }
        #endregion
        #region RejectDate
        [Label("驳回时间")]
        public static readonly Property<DateTime> RejectDateProperty =
           P<RejectReason>.Register(e => e.RejectDate);
        public DateTime RejectDate
        {
            get { return GetProperty(RejectDateProperty); }
            set { SetProperty(RejectDateProperty, value); }
        }

        #endregion
        #region RejectNode
        [Label("驳回节点")]
        public static readonly Property<RejectNode> RejectNodeProperty =
                   P<RejectReason>.Register(e => e.RejectNode);
        public RejectNode RejectNode
        {
            get { return GetProperty(RejectNodeProperty); }
            set { SetProperty(RejectNodeProperty, value); }
        }
        #endregion

        #region OperatorId
        [Label("驳回人")]
        public static readonly IRefIdProperty OperatorIdProperty =
                    P<RejectReason>.RegisterRefId(e => e.OperatorId, ReferenceType.Normal);
        /// <summary>
        /// The getter casts the stored id to a non-nullable double, so reading it expects an
        /// operator to be linked. SignerId and the Improvement ids below follow the same pattern.
        /// </summary>
        public double OperatorId
        {
            get { return (double)GetRefId(OperatorIdProperty); }
            set { SetRefId(OperatorIdProperty, value); }
        }

        public static readonly RefEntityProperty<Employee> OperatorProperty =
                   P<RejectReason>.RegisterRef(e => e.Operator, OperatorIdProperty);
        public Employee Operator
        {
            get { return GetRefEntity(OperatorProperty); }
            set { SetRefEntity(OperatorProperty, value); }
        }
        #endregion

        #region Improvement
        /// <summary>
        /// ReferenceType.Parent, unlike the Normal reference to Operator, ties this record to its
        /// Improvement as its parent. This matches the ChildEntity attribute on the class, so every
        /// rejection belongs to one Improvement.
        /// </summary>
        [Label("改善清单")]
        public static readonly IRefIdProperty ImprovementIdProperty =
                        P<RejectReason>.RegisterRefId(e => e.ImprovementId, ReferenceType.Parent);
        public double ImprovementId
        {
            get { return (double)GetRefId(ImprovementIdProperty); }
            set { SetRefId(ImprovementIdProperty, value); }
        }

        public static readonly RefEntityProperty<Improvement> ImprovementProperty =
                   P<RejectReason>.RegisterRef(e => e.Improvement, ImprovementIdProperty);
        public Improvement Improvement
        {
            get { return GetRefEntity(ImprovementProperty); }
            set { SetRefEntity(ImprovementProperty, value); }
        }
        #endregion
        

        #region OperatorName
        /// <summary>
        /// RegisterView derives the value through p =&gt; p.Operator.Name, so it follows whichever
        /// employee OperatorId points at. It has no setter, and it shares the label of the Operator
        /// link above.
        /// </summary>
        [Label("驳回人")]
        public static readonly Property<string> OperatorNameProperty =
                    P<RejectReason>.RegisterView(e => e.OperatorName, p => p.Operator.Name);
        public string OperatorName
        {
            get { return GetProperty(OperatorNameProperty); }
        }
        #endregion

    }

    /// <summary>
    /// Maps RejectReason to PDCA_RE_REASON with every registered property, then adjusts a single
    /// column before enabling phantoms.
    /// </summary>
    internal class RejectReasonConfig : EntityConfig<RejectReason>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("PDCA_RE_REASON")
                .MapAllProperties();
            // Sets only the Reason column's length, to 4000. The MaxLength(1000) on ReasonProperty
            // is declared separately, and this call does not change it.
            Meta.Property(RejectReason.ReasonProperty).ColumnMeta.HasLength(4000);
            Meta.EnablePhantoms();

            return;
        }
    }


    /// <summary>
    /// Records one countersignature on an Improvement: when it was given, with which conclusion and
    /// by which employee. DisplayMember makes Conclusion its display text.
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("会签信息")]
    [DisplayMember("Conclusion")]
    public class SignatureInfo : DataEntity
    {
        #region Date
        [Label("会签时间")]
        public static readonly Property<DateTime> SignatureDateProperty =
                    P<SignatureInfo>.Register(e => e.SignatureDate);
        public DateTime SignatureDate
        {
            get { return GetProperty(SignatureDateProperty); }
            set { SetProperty(SignatureDateProperty, value); }
        }
        #endregion

        #region Conclusion
        [Label("会签结论")]
        public static readonly Property<SignatureConclusion> ConclusionProperty =
                    P<SignatureInfo>.Register(e => e.Conclusion);
        public SignatureConclusion Conclusion
        {
            get { return GetProperty(ConclusionProperty); }
            set { SetProperty(ConclusionProperty, value); }
        }
        #endregion

        #region Signer
        [Label("会签人")]
        public static readonly IRefIdProperty SignerIdProperty =
                    P<SignatureInfo>.RegisterRefId(e => e.SignerId, ReferenceType.Normal);
        public double SignerId
        {
            get { return (double)GetRefId(SignerIdProperty); }
            set { SetRefId(SignerIdProperty, value); }
        }

        public static readonly RefEntityProperty<Employee> SignerProperty =
                   P<SignatureInfo>.RegisterRef(e => e.Signer, SignerIdProperty);
        public Employee Signer
        {
            get { return GetRefEntity(SignerProperty); }
            set { SetRefEntity(SignerProperty, value); }
        }
        #endregion

        #region Improvement
        /// <summary>
        /// As in RejectReason, ReferenceType.Parent makes the Improvement the owner of each
        /// signature record, in line with the ChildEntity attribute.
        /// </summary>
        [Label("改善清单")]
        public static readonly IRefIdProperty ImprovementIdProperty =
                    P<SignatureInfo>.RegisterRefId(e => e.ImprovementId, ReferenceType.Parent);
        public double ImprovementId
        {
            get { return (double)GetRefId(ImprovementIdProperty); }
            set { SetRefId(ImprovementIdProperty, value); }
        }

        public static readonly RefEntityProperty<Improvement> ImprovementProperty =
                   P<SignatureInfo>.RegisterRef(e => e.Improvement, ImprovementIdProperty);
        public Improvement Improvement
        {
            get { return GetRefEntity(ImprovementProperty); }
            set { SetRefEntity(ImprovementProperty, value); }
        }
        #endregion

    }

    /// <summary>
    /// Uses the same mapping steps as RejectReasonConfig, to PDCA_SIGNATURE_INFO, with no column
    /// adjusted afterwards.
    /// </summary>
    internal class SignatureInfoConfig : EntityConfig<SignatureInfo>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("PDCA_SIGNATURE_INFO")
                .MapAllProperties();
            Meta.EnablePhantoms();

            return;
        }
    }

}
