/*
 * Defines the equipment move document: a root entity with a move number, a state, applicant and
 * applicant department references, a move reason, an OA number and a lazily loaded list of
 * EquipMoveDetail rows. Each field is a static registered property descriptor paired with an
 * instance wrapper that reads and writes through GetProperty/SetProperty or GetRefId/SetRefId, so
 * values live in the entity's property store rather than in backing fields. EquipMoveConfig maps
 * the entity to the EMS_Equip_Move table, sets a column length for MoveReason and adds validation
 * on No. The EntityWithConfig attribute ties the entity type to a NoConfig entry, which
 * EquipMoveController.GetNo reads to generate new numbers.
 */
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Resources.Enterprises;
using System;
using CYVIVO.Resources.Employees;

namespace CYVIVO.Equipments.EquipMoves
{
    /// <summary>
    /// 设备移动
    /// </summary>
    [Serializable, RootEntity, CriteriaQuery]
    [EntityWithConfig(typeof(NoConfig), "设备移动单号配置项", "设备移动单号配置规则")]
    [Label("设备移动")]
    public class EquipMove : DataEntity
    {
        /// <summary>
        /// 移动单号
        /// </summary>
        [Required]
        [Label("移动单号")]
        public static readonly Property<string> NoProperty = P<EquipMove>.Register(e => e.No);
        /// <summary>
        /// Business key of the move; values come from the number rule that GetNo reads for this
        /// entity type, and the config below rejects a second move with the same No.
        /// </summary>
        public string No
        {
            get { return this.GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }
        /// <summary>
        /// 状态
        /// </summary>
        [Required]
        [Label("状态")]
        public static readonly Property<StateEnum> StateProperty = P<EquipMove>.Register(e => e.State);
        public StateEnum State
        {
            get { return this.GetProperty(StateProperty); }
            set { this.SetProperty(StateProperty, value); }
        }
        /// <summary>
        /// 申请人
        /// </summary>
        [Required]
        [Label("申请人")]
        public static readonly IRefIdProperty ApplicantIdProperty = P<EquipMove>.RegisterRefId(e => e.ApplicantId, Domain.ReferenceType.Normal);
        /// <summary>
        /// Holds only the Employee key; Applicant below is registered against ApplicantIdProperty,
        /// so both properties address the same reference.
        /// </summary>
        public double ApplicantId
        {
            get { return (double)this.GetRefId(ApplicantIdProperty); }
            set { this.SetRefId(ApplicantIdProperty, value); }
        }
        //导航属性
        public static readonly Domain.RefEntityProperty<Employee> ApplicantProperty = P<EquipMove>.RegisterRef(e => e.Applicant, ApplicantIdProperty);
        /// <summary>
        /// Navigation to the applicant Employee, resolved through the key stored in ApplicantId.
        /// </summary>
        public Employee Applicant
        {
            get { return this.GetRefEntity(ApplicantProperty); }
            set { this.SetRefEntity(ApplicantProperty, value); }
        }
        /// <summary>
        /// 申请部门
        /// </summary>
        [Required]
        [Label("申请部门")]
        public static readonly IRefIdProperty ApplicantDeptIdProperty = P<EquipMove>.RegisterRefId(e => e.ApplicantDeptId, Domain.ReferenceType.Normal);
        /// <summary>
        /// Holds only the Enterprise key of the applicant's department; ApplicantDept is registered
        /// against the same ref-id property.
        /// </summary>
        public double ApplicantDeptId
        {
            get { return (double)this.GetRefId(ApplicantDeptIdProperty); }
            set { this.SetRefId(ApplicantDeptIdProperty, value); }
        }
        //导航属性
        public static readonly Domain.RefEntityProperty<Enterprise> ApplicantDeptProperty = P<EquipMove>.RegisterRef(e => e.ApplicantDept, ApplicantDeptIdProperty);
        public Enterprise ApplicantDept
        {
            get { return this.GetRefEntity(ApplicantDeptProperty); }
            set { this.SetRefEntity(ApplicantDeptProperty, value); }
        }
        /// <summary>
        /// 移动原因
        /// </summary>
        [Label("移动原因")]
        public static readonly Property<string> MoveReasonProperty = P<EquipMove>.Register(e => e.MoveReason);
        public string MoveReason
        {
            get { return this.GetProperty(MoveReasonProperty); }
            set { this.SetProperty(MoveReasonProperty, value); }
        }
        /// <summary>
        /// OA号
        /// </summary>
        [Label("OaNo")]
        public static readonly Property<string> OaNoProperty = P<EquipMove>.Register(e => e.OaNo);
        public string OaNo
        {
            get { return this.GetProperty(OaNoProperty); }
            set { this.SetProperty(OaNoProperty, value); }
        }
        /// <summary>
        /// 子节点
        /// </summary>
        [Label("设备清单")]
        public static readonly ListProperty<EntityList<EquipMoveDetail>> EquipMoveDetailListProperty = P<EquipMove>.RegisterList(e => e.EquipMoveDetailList);
        /// <summary>
        /// Get-only: rows are added to or removed from the returned list rather than replacing it,
        /// and each EquipMoveDetail points back here through its Parent reference EquipMoveId.
        /// </summary>
        public EntityList<EquipMoveDetail> EquipMoveDetailList
        {
            get { return this.GetLazyList(EquipMoveDetailListProperty); }
        }
    }
}
namespace CYVIVO.Equipments.EquipMoves
{
    /// <summary>
    /// Mapping and validation setup for EquipMove.
    /// </summary>
    internal class EquipMoveConfig : EntityConfig<EquipMove>
    {
        protected override void ConfigMeta()
        {
            #region 表配置
            // MapAllProperties maps every registered property first, so the per-property settings
            // below adjust columns that already exist.
            this.Meta
            .MapTable("EMS_Equip_Move")
            .MapAllProperties();
            #endregion
            #region 属性配置
            // Gives MoveReason a 500-character column.
            this.Meta.Property(EquipMove.MoveReasonProperty).MapColumn().HasLength(500);
            #endregion

            this.Meta.EnablePhantoms();
        }

        protected override void AddValidations(IValidationDeclarer rules)
        {
            rules.Add(EquipMove.NoProperty, new RequiredRule());
            // Uniqueness is checked over No alone, so two moves may share any other value but
            // never the same number; the message is passed through L10N for localization.
            rules.AddRule(new NotDuplicateRule() { Properties = { EquipMove.NoProperty }, MessageBuilder = (e) => "移动编号不能重复添加".L10N() });
            // Keeps the rules contributed by the base configuration in addition to the two added
            // here.
            base.AddValidations(rules);
        }
    }
}
