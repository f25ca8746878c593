/*
 * Defines the special-contract review record as a framework-managed entity whose data is a header,
 * a product specification and a chain of reviewer sign-offs. Each value is declared twice: a
 * static Property<T> descriptor registered through P<SpecialContract>.Register with a lambda
 * naming the matching CLR property, and an instance property whose getter and setter only forward
 * that descriptor to the DataEntity base's GetProperty and SetProperty. No field stores a value,
 * so all state sits behind those base calls. Logic added to a setter runs only when the CLR
 * property is used, not when other code calls SetProperty with the descriptor directly. The class
 * holds no validation or workflow, so nothing here enforces who signs in what order.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.SpecialContracts
{
    /// <summary>
    /// 特殊合同评审
    /// </summary>
    [RootEntity]
    [CriteriaQuery]
    [Serializable]
    [Label("特殊合同评审")]
    public class SpecialContract : DataEntity
    {
        /// <summary>
        /// Every descriptor below is created once when the type initialises and follows the same
        /// pattern. The lambda must name the property declared just beneath it, and the type
        /// argument must match that property's type. Renaming the property is caught by the
        /// compiler, but a copied line left pointing at the wrong property still compiles and
        /// silently binds two descriptors to one property.
        /// </summary>
        [Label("特殊合同评审ID")]
        public static readonly Property<string> ContractIdProperty = P<SpecialContract>.Register(e => e.ContractId);
        /// <summary>
        /// The getter returns whatever the base currently stores under ContractIdProperty.
        /// ContractNo is a separate descriptor, and nothing in this class ties the two together or
        /// makes either one unique.
        /// </summary>
        public string ContractId
        {
            get { return GetProperty(ContractIdProperty); }
            set { SetProperty(ContractIdProperty, value); }
        }

        [Label("制表人")]
        public static readonly Property<string> TabulatorProperty = P<SpecialContract>.Register(e => e.Tabulator);
        public string Tabulator
        {
            get { return GetProperty(TabulatorProperty); }
            set { SetProperty(TabulatorProperty, value); }
        }

        /// <summary>
        /// Unlike the approval times further down, this is a non-nullable DateTime, so it cannot
        /// use null to mean "not yet set". Code checking for an unset origination date must compare
        /// against the default the base supplies, not against null.
        /// </summary>
        [Label("发起日期")]
        public static readonly Property<DateTime> OriginationDateProperty = P<SpecialContract>.Register(e => e.OriginationDate);
        public DateTime OriginationDate
        {
            get { return GetProperty(OriginationDateProperty); }
            set { SetProperty(OriginationDateProperty, value); }
        }

        /// <summary>
        /// The location and the area below are independent strings. Setting one does not set or
        /// check the other, and the same holds for CustomerName and CustomerArea.
        /// </summary>
        [Label("生产地点")]
        public static readonly Property<string> ProductionLocationProperty = P<SpecialContract>.Register(e => e.ProductionLocation);
        public string ProductionLocation
        {
            get { return GetProperty(ProductionLocationProperty); }
            set { SetProperty(ProductionLocationProperty, value); }
        }

        [Label("生产区域")]
        public static readonly Property<string> ProductionAreaProperty = P<SpecialContract>.Register(e => e.ProductionArea);
        public string ProductionArea
        {
            get { return GetProperty(ProductionAreaProperty); }
            set { SetProperty(ProductionAreaProperty, value); }
        }

        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<SpecialContract>.Register(e => e.CustomerName);
        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
            set { SetProperty(CustomerNameProperty, value); }
        }

        [Label("客户区域")]
        public static readonly Property<string> CustomerAreaProperty = P<SpecialContract>.Register(e => e.CustomerArea);
        public string CustomerArea
        {
            get { return GetProperty(CustomerAreaProperty); }
            set { SetProperty(CustomerAreaProperty, value); }
        }

        /// <summary>
        /// The contract number is kept as text, so leading zeros and separators are preserved
        /// exactly as entered. Lookups by number must therefore match the stored string, not a
        /// parsed value.
        /// </summary>
        [Label("合同编号")]
        public static readonly Property<string> ContractNoProperty = P<SpecialContract>.Register(e => e.ContractNo);
        public string ContractNo
        {
            get { return GetProperty(ContractNoProperty); }
            set { SetProperty(ContractNoProperty, value); }
        }

        /// <summary>
        /// The salesperson and the assistant below are stored as plain strings rather than
        /// references to another entity. A change to that person's record elsewhere does not flow
        /// into rows already saved here.
        /// </summary>
        [Label("业务员")]
        public static readonly Property<string> BusinessEmpProperty = P<SpecialContract>.Register(e => e.BusinessEmp);
        public string BusinessEmp
        {
            get { return GetProperty(BusinessEmpProperty); }
            set { SetProperty(BusinessEmpProperty, value); }
        }

        [Label("助理")]
        public static readonly Property<string> AssistantProperty = P<SpecialContract>.Register(e => e.Assistant);
        public string Assistant
        {
            get { return GetProperty(AssistantProperty); }
            set { SetProperty(AssistantProperty, value); }
        }

        /// <summary>
        /// Product type, model, stitch count, colour and the later spec fields form the product
        /// description under review. All of them are free text with no allowed-value list enforced
        /// in this class.
        /// </summary>
        [Label("生产类型")]
        public static readonly Property<string> ProductTypeProperty = P<SpecialContract>.Register(e => e.ProductType);
        public string ProductType
        {
            get { return GetProperty(ProductTypeProperty); }
            set { SetProperty(ProductTypeProperty, value); }
        }

        [Label("产品型号")]
        public static readonly Property<string> ProductModelProperty = P<SpecialContract>.Register(e => e.ProductModel);
        public string ProductModel
        {
            get { return GetProperty(ProductModelProperty); }
            set { SetProperty(ProductModelProperty, value); }
        }

        /// <summary>
        /// The stitch count is a string, not a number, so comparisons are textual: ordinal order
        /// puts "10" before "9". Code that sorts or totals this field has to parse it first and
        /// handle text that does not parse.
        /// </summary>
        [Label("针数")]
        public static readonly Property<string> ZhenSumProperty = P<SpecialContract>.Register(e => e.ZhenSum);
        public string ZhenSum
        {
            get { return GetProperty(ZhenSumProperty); }
            set { SetProperty(ZhenSumProperty, value); }
        }

        [Label("颜色")]
        public static readonly Property<string> ColorProperty = P<SpecialContract>.Register(e => e.Color);
        public string Color
        {
            get { return GetProperty(ColorProperty); }
            set { SetProperty(ColorProperty, value); }
        }

        /// <summary>
        /// This flag is a plain Boolean, so it has only two states. Unlike IsForever at the end of
        /// the class, it cannot record "not yet answered".
        /// </summary>
        [Label("是否标准款")]
        public static readonly Property<Boolean> IsStandProperty = P<SpecialContract>.Register(e => e.IsStand);
        public Boolean IsStand
        {
            get { return GetProperty(IsStandProperty); }
            set { SetProperty(IsStandProperty, value); }
        }

        /// <summary>
        /// This R&amp;D opinion belongs to the same sign-off group as RdApproverProperty and
        /// RdDateProperty further down, even though the three are declared apart. Keep them
        /// together in any mapping or form that edits the R&amp;D step.
        /// </summary>
        [Label("研发审批意见")]
        public static readonly Property<string> RdFeedbackProperty = P<SpecialContract>.Register(e => e.RdFeedback);
        public string RdFeedback
        {
            get { return GetProperty(RdFeedbackProperty); }
            set { SetProperty(RdFeedbackProperty, value); }
        }

        /// <summary>
        /// Plan review is recorded in three parts: these comments, PlanApprover and
        /// PlanApproverDate. Assigning one does not fill the others, so the caller must set all
        /// three for a complete sign-off.
        /// </summary>
        [Label("计划意见")]
        public static readonly Property<string> PlanCommentsProperty = P<SpecialContract>.Register(e => e.PlanComments);
        public string PlanComments
        {
            get { return GetProperty(PlanCommentsProperty); }
            set { SetProperty(PlanCommentsProperty, value); }
        }

        /// <summary>
        /// The regional business manager and the marketing contact below have no time field of
        /// their own, unlike the reviewer groups that follow.
        /// </summary>
        [Label("大区商务经理")]
        public static readonly Property<string> BusinessManagerProperty = P<SpecialContract>.Register(e => e.BusinessManager);
        public string BusinessManager
        {
            get { return GetProperty(BusinessManagerProperty); }
            set { SetProperty(BusinessManagerProperty, value); }
        }

        [Label("营销联系方式")]
        public static readonly Property<string> ContactModeProperty = P<SpecialContract>.Register(e => e.ContactMode);
        public string ContactMode
        {
            get { return GetProperty(ContactModeProperty); }
            set { SetProperty(ContactModeProperty, value); }
        }

        /// <summary>
        /// Size, like CurvedHeight and BottomThickness below, is a measurement stored as text. No
        /// unit or format is fixed here, so "20mm" and "20" are both accepted and compare as
        /// different values.
        /// </summary>
        [Label("尺寸")]
        public static readonly Property<string> SizeProperty = P<SpecialContract>.Register(e => e.Size);
        public string Size
        {
            get { return GetProperty(SizeProperty); }
            set { SetProperty(SizeProperty, value); }
        }

        [Label("直丝颜色")]
        public static readonly Property<string> StraightColorProperty = P<SpecialContract>.Register(e => e.StraightColor);
        public string StraightColor
        {
            get { return GetProperty(StraightColorProperty); }
            set { SetProperty(StraightColorProperty, value); }
        }

        [Label("直丝形状")]
        public static readonly Property<string> StraightShapeProperty = P<SpecialContract>.Register(e => e.StraightShape);
        public string StraightShape
        {
            get { return GetProperty(StraightShapeProperty); }
            set { SetProperty(StraightShapeProperty, value); }
        }

        /// <summary>
        /// CurvedHeight, StraightColor and StraightShape describe the yarn as free text. No
        /// relation between these fields is checked.
        /// </summary>
        [Label("曲丝高度")]
        public static readonly Property<string> CurvedHeightProperty = P<SpecialContract>.Register(e => e.CurvedHeight);
        public string CurvedHeight
        {
            get { return GetProperty(CurvedHeightProperty); }
            set { SetProperty(CurvedHeightProperty, value); }
        }

        /// <summary>
        /// Backing coverage and backing thickness below are separate text fields. Nothing requires
        /// a thickness when a coverage is given.
        /// </summary>
        [Label("底背覆盖")]
        public static readonly Property<string> BottomBackProperty = P<SpecialContract>.Register(e => e.BottomBack);
        public string BottomBack
        {
            get { return GetProperty(BottomBackProperty); }
            set { SetProperty(BottomBackProperty, value); }
        }

        [Label("底背厚度")]
        public static readonly Property<string> BottomThicknessProperty = P<SpecialContract>.Register(e => e.BottomThickness);
        public string BottomThickness
        {
            get { return GetProperty(BottomThicknessProperty); }
            set { SetProperty(BottomThicknessProperty, value); }
        }

        [Label("手感")]
        public static readonly Property<string> FeelProperty = P<SpecialContract>.Register(e => e.Feel);
        public string Feel
        {
            get { return GetProperty(FeelProperty); }
            set { SetProperty(FeelProperty, value); }
        }

        /// <summary>
        /// Other, ReviewTheme and Requirement are free-text fields. None of them is length-limited
        /// or required in this class.
        /// </summary>
        [Label("其他")]
        public static readonly Property<string> OtherProperty = P<SpecialContract>.Register(e => e.Other);
        public string Other
        {
            get { return GetProperty(OtherProperty); }
            set { SetProperty(OtherProperty, value); }
        }

        [Label("评审主题")]
        public static readonly Property<string> ReviewThemeProperty = P<SpecialContract>.Register(e => e.ReviewTheme);
        public string ReviewTheme
        {
            get { return GetProperty(ReviewThemeProperty); }
            set { SetProperty(ReviewThemeProperty, value); }
        }

        [Label("具体要求")]
        public static readonly Property<string> RequirementProperty = P<SpecialContract>.Register(e => e.Requirement);
        public string Requirement
        {
            get { return GetProperty(RequirementProperty); }
            set { SetProperty(RequirementProperty, value); }
        }

        [Label("计划审批人")]
        public static readonly Property<string> PlanApproverProperty = P<SpecialContract>.Register(e => e.PlanApprover);
        public string PlanApprover
        {
            get { return GetProperty(PlanApproverProperty); }
            set { SetProperty(PlanApproverProperty, value); }
        }

        /// <summary>
        /// The plan approval time is nullable, so null means no time has been recorded for the plan
        /// step. It is not filled automatically when PlanApprover changes.
        /// </summary>
        [Label("计划审批时间")]
        public static readonly Property<DateTime?> PlanApproverDateProperty = P<SpecialContract>.Register(e => e.PlanApproverDate);
        public DateTime? PlanApproverDate
        {
            get { return GetProperty(PlanApproverDateProperty); }
            set { SetProperty(PlanApproverDateProperty, value); }
        }

        /// <summary>
        /// The Vietnam review group consists of this opinion, VietnameseApprover and
        /// VietnameseDate. As with the other groups, the three are set independently.
        /// </summary>
        [Label("越南意见")]
        public static readonly Property<string> VietnameseOpinionProperty = P<SpecialContract>.Register(e => e.VietnameseOpinion);
        public string VietnameseOpinion
        {
            get { return GetProperty(VietnameseOpinionProperty); }
            set { SetProperty(VietnameseOpinionProperty, value); }
        }

        [Label("越南审批人")]
        public static readonly Property<string> VietnameseApproverProperty = P<SpecialContract>.Register(e => e.VietnameseApprover);
        public string VietnameseApprover
        {
            get { return GetProperty(VietnameseApproverProperty); }
            set { SetProperty(VietnameseApproverProperty, value); }
        }

        /// <summary>
        /// VietnameseDate is nullable like the other approval times. A reader should treat null as
        /// "not signed", not as a date.
        /// </summary>
        [Label("越南审批时间")]
        public static readonly Property<DateTime?> VietnameseDateProperty = P<SpecialContract>.Register(e => e.VietnameseDate);
        public DateTime? VietnameseDate
        {
            get { return GetProperty(VietnameseDateProperty); }
            set { SetProperty(VietnameseDateProperty, value); }
        }

        /// <summary>
        /// The quality review splits its opinion into a yarn part (this field) and a lawn part
        /// (QuaFeedbackLawn). Both parts share the single QualityApprover and QualityDate below, so
        /// one signature covers the two opinions.
        /// </summary>
        [Label("质量意见-草丝")]
        public static readonly Property<string> QualityFeedbackProperty = P<SpecialContract>.Register(e => e.QualityFeedback);
        public string QualityFeedback
        {
            get { return GetProperty(QualityFeedbackProperty); }
            set { SetProperty(QualityFeedbackProperty, value); }
        }

        [Label("质量意见-草坪")]
        public static readonly Property<string> QuaFeedbackLawnProperty = P<SpecialContract>.Register(e => e.QuaFeedbackLawn);
        public string QuaFeedbackLawn
        {
            get { return GetProperty(QuaFeedbackLawnProperty); }
            set { SetProperty(QuaFeedbackLawnProperty, value); }
        }

        [Label("质量审批人")]
        public static readonly Property<string> QualityApproverProperty = P<SpecialContract>.Register(e => e.QualityApprover);
        public string QualityApprover
        {
            get { return GetProperty(QualityApproverProperty); }
            set { SetProperty(QualityApproverProperty, value); }
        }

        /// <summary>
        /// Because both quality opinions share this one timestamp, changing either opinion later
        /// gives no separate record of when each part was written.
        /// </summary>
        [Label("质量审批时间")]
        public static readonly Property<DateTime?> QualityDateProperty = P<SpecialContract>.Register(e => e.QualityDate);
        public DateTime? QualityDate
        {
            get { return GetProperty(QualityDateProperty); }
            set { SetProperty(QualityDateProperty, value); }
        }

        /// <summary>
        /// The process review mirrors the quality layout: a yarn opinion here and a lawn opinion in
        /// ProcessOpinLawn. They share one ProcessApprover and one ProcessDate.
        /// </summary>
        [Label("工艺意见-草丝")]
        public static readonly Property<string> ProcessOpinionsProperty = P<SpecialContract>.Register(e => e.ProcessOpinions);
        public string ProcessOpinions
        {
            get { return GetProperty(ProcessOpinionsProperty); }
            set { SetProperty(ProcessOpinionsProperty, value); }
        }

        [Label("工艺意见-草坪")]
        public static readonly Property<string> ProcessOpinLawnProperty = P<SpecialContract>.Register(e => e.ProcessOpinLawn);
        public string ProcessOpinLawn
        {
            get { return GetProperty(ProcessOpinLawnProperty); }
            set { SetProperty(ProcessOpinLawnProperty, value); }
        }

        [Label("工艺审批人")]
        public static readonly Property<string> ProcessApproverProperty = P<SpecialContract>.Register(e => e.ProcessApprover);
        public string ProcessApprover
        {
            get { return GetProperty(ProcessApproverProperty); }
            set { SetProperty(ProcessApproverProperty, value); }
        }

        [Label("工艺审批时间")]
        public static readonly Property<DateTime?> ProcessDateProperty = P<SpecialContract>.Register(e => e.ProcessDate);
        public DateTime? ProcessDate
        {
            get { return GetProperty(ProcessDateProperty); }
            set { SetProperty(ProcessDateProperty, value); }
        }

        /// <summary>
        /// RdApprover and RdDate complete the R&amp;D group whose opinion is RdFeedbackProperty,
        /// declared near the top of the class.
        /// </summary>
        [Label("研发审批人")]
        public static readonly Property<string> RdApproverProperty = P<SpecialContract>.Register(e => e.RdApprover);
        public string RdApprover
        {
            get { return GetProperty(RdApproverProperty); }
            set { SetProperty(RdApproverProperty, value); }
        }

        [Label("研发审批时间")]
        public static readonly Property<DateTime?> RdDateProperty = P<SpecialContract>.Register(e => e.RdDate);
        public DateTime? RdDate
        {
            get { return GetProperty(RdDateProperty); }
            set { SetProperty(RdDateProperty, value); }
        }

        /// <summary>
        /// The group of the leader in charge is made up of this opinion, the Leader name and
        /// LeaderDate. Leader holds a person as text, not a link to a user record.
        /// </summary>
        [Label("分管领导意见")]
        public static readonly Property<string> LeaderFeedbackProperty = P<SpecialContract>.Register(e => e.LeaderFeedback);
        public string LeaderFeedback
        {
            get { return GetProperty(LeaderFeedbackProperty); }
            set { SetProperty(LeaderFeedbackProperty, value); }
        }

        [Label("分管领导")]
        public static readonly Property<string> LeaderProperty = P<SpecialContract>.Register(e => e.Leader);
        public string Leader
        {
            get { return GetProperty(LeaderProperty); }
            set { SetProperty(LeaderProperty, value); }
        }

        [Label("分管审批时间")]
        public static readonly Property<DateTime?> LeaderDateProperty = P<SpecialContract>.Register(e => e.LeaderDate);
        public DateTime? LeaderDate
        {
            get { return GetProperty(LeaderDateProperty); }
            set { SetProperty(LeaderDateProperty, value); }
        }

        /// <summary>
        /// The domestic and foreign trade leader's group follows the same opinion, name and time
        /// layout, using DomesticFeedback, Domestic and DomesticDate.
        /// </summary>
        [Label("内外贸分管领导意见")]
        public static readonly Property<string> DomesticFeedbackProperty = P<SpecialContract>.Register(e => e.DomesticFeedback);
        public string DomesticFeedback
        {
            get { return GetProperty(DomesticFeedbackProperty); }
            set { SetProperty(DomesticFeedbackProperty, value); }
        }

        [Label("内外贸分管领导")]
        public static readonly Property<string> DomesticProperty = P<SpecialContract>.Register(e => e.Domestic);
        public string Domestic
        {
            get { return GetProperty(DomesticProperty); }
            set { SetProperty(DomesticProperty, value); }
        }

        [Label("内外贸审批时间")]
        public static readonly Property<DateTime?> DomesticDateProperty = P<SpecialContract>.Register(e => e.DomesticDate);
        public DateTime? DomesticDate
        {
            get { return GetProperty(DomesticDateProperty); }
            set { SetProperty(DomesticDateProperty, value); }
        }

        /// <summary>
        /// This opinion, the Production name below and ProductionDate belong to the deputy general
        /// manager for production.
        /// </summary>
        [Label("生产副总意见")]
        public static readonly Property<string> ProductionFeedbackProperty = P<SpecialContract>.Register(e => e.ProductionFeedback);
        public string ProductionFeedback
        {
            get { return GetProperty(ProductionFeedbackProperty); }
            set { SetProperty(ProductionFeedbackProperty, value); }
        }

        /// <summary>
        /// Production holds that deputy's name, as its label shows. It is unrelated to
        /// ProductionLocation, ProductionArea or ProductType, despite the similar name.
        /// </summary>
        [Label("生产副总")]
        public static readonly Property<string> ProductionProperty = P<SpecialContract>.Register(e => e.Production);
        public string Production
        {
            get { return GetProperty(ProductionProperty); }
            set { SetProperty(ProductionProperty, value); }
        }

        [Label("生产副总审批时间")]
        public static readonly Property<DateTime?> ProductionDateProperty = P<SpecialContract>.Register(e => e.ProductionDate);
        public DateTime? ProductionDate
        {
            get { return GetProperty(ProductionDateProperty); }
            set { SetProperty(ProductionDateProperty, value); }
        }

        /// <summary>
        /// This is a non-nullable Boolean, so a record that never had the flag set reads as the
        /// base default rather than as a distinct "unknown" state.
        /// </summary>
        [Label("是否沿用")]
        public static readonly Property<Boolean> IsAdoptProperty = P<SpecialContract>.Register(e => e.IsAdopt);
        public Boolean IsAdopt
        {
            get { return GetProperty(IsAdoptProperty); }
            set { SetProperty(IsAdoptProperty, value); }
        }

        /// <summary>
        /// IsForever is a nullable Boolean with three states: true, false and null. Readers must
        /// handle null. For example, IsForever == true treats null as false, while IsForever.Value
        /// throws InvalidOperationException when the value is null.
        /// </summary>
        [Label("是否永久合同")]
        public static readonly Property<Boolean?> IsForeverProperty = P<SpecialContract>.Register(e => e.IsForever);
        public Boolean? IsForever
        {
            get { return GetProperty(IsForeverProperty); }
            set { SetProperty(IsForeverProperty, value); }
        }
    }
}
