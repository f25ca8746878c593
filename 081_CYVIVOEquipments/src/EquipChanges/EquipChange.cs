/*
 * Defines the root entity for an equipment technical-change request. Each piece of data is
 * registered once as a static Property field, and the instance properties only read and write
 * through those fields with GetProperty, SetProperty, GetRefId and GetRefEntity. Four weak
 * references are each split into a double id property and an entity property bound to it:
 * applicant, applicant department, using department and contact person. Several read-only view
 * properties take names and codes through those references. EntityWithConfig names NoConfig, the
 * same configuration type that EquipChangeController.GetNo looks up when it generates the No
 * value.
 */
using System;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Resources;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Equipments;
using CYVIVO.MetaModel;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.ObjectModel.Validation;
using CYVIVO.Resources.Employees;

namespace CYVIVO.Equipments.EquipChanges
{
    ///<summary>设备技改</summary>
    [Serializable]
    [RootEntity]
    [CYVIVO.ObjectModel.Label("设备技改")]
    [EntityWithConfig(typeof(NoConfig), "设备技改单号配置项", "设备技改单号配置规则")]
    [CriteriaQuery]
    public class EquipChange : DataEntity
    {
        #region Properties

        ///<summary>设备技改单号</summary>
        [Required, CYVIVO.ObjectModel.Label("技改单号")]
        public static readonly Property<string> NoProperty = P<EquipChange>.Register(e => e.No);
        ///<summary>状态</summary>
        [Required, CYVIVO.ObjectModel.Label("状态")]
        public static readonly Property<StateEnum?> StateProperty = P<EquipChange>.Register(e => e.State);
        ///<summary>申请人</summary>
        [Required, CYVIVO.ObjectModel.Label("申请人")]
        public static readonly IRefIdProperty ApplicantIdProperty = P<EquipChange>.RegisterRefId<double>(e=> e.ApplicantId, ReferenceType.Weak);
        /// <summary>
        /// The Employee reference is registered against ApplicantIdProperty, so Applicant and
        /// ApplicantId address one and the same reference. The id is registered as
        /// ReferenceType.Weak, unlike the Parent reference that EquipChangeDetail uses to point
        /// back here.
        /// </summary>
        public static readonly RefEntityProperty<Employee> ApplicantProperty = P<EquipChange>.RegisterRef<Employee>(e => e.Applicant, ApplicantIdProperty);
        ///<summary>申请立项部门</summary>
        [Required, CYVIVO.ObjectModel.Label("申请部门")]
        public static readonly IRefIdProperty ApplicantDeptIdProperty = P<EquipChange>.RegisterRefId<double>(e=> e.ApplicantDeptId, ReferenceType.Weak);
        /// <summary>
        /// The applicant department is an Enterprise reference bound to ApplicantDeptIdProperty.
        /// ApplicantDeptNameProperty reads its Name through this reference.
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> ApplicantDeptProperty = P<EquipChange>.RegisterRef<Enterprise>(e => e.ApplicantDept, ApplicantDeptIdProperty);
        ///<summary>技改项目名称</summary>
        [Required, CYVIVO.ObjectModel.Label("技改项目名称")]
        public static readonly Property<string> ChangeProNameProperty = P<EquipChange>.Register(e => e.ChangeProName);
        ///<summary>技改设备名称</summary>
        [Required, CYVIVO.ObjectModel.Label("技改设备名称")]
        public static readonly Property<string> ChangeEquipNameProperty = P<EquipChange>.Register(e => e.ChangeEquipName);
        ///<summary>预计技改周期</summary>
        [Required, CYVIVO.ObjectModel.Label("预计技改周期")]
        public static readonly Property<decimal> ExpectCycleProperty = P<EquipChange>.Register(e => e.ExpectCycle);
        ///<summary>周期单位</summary>
        [Required, CYVIVO.ObjectModel.Label("周期单位")]
        public static readonly Property<CycleUnitEnum> CycleUnitProperty = P<EquipChange>.Register(e => e.CycleUnit);
        ///<summary>设备使用部门</summary>
        [Required, CYVIVO.ObjectModel.Label("设备使用部门")]
        public static readonly IRefIdProperty UsingDeptIdProperty = P<EquipChange>.RegisterRefId<double>(e=> e.UsingDeptId, ReferenceType.Weak);
        /// <summary>
        /// The using department follows the same id-plus-entity pattern with Enterprise, and
        /// UsingDeptNameProperty reads its Name through it.
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> UsingDeptProperty = P<EquipChange>.RegisterRef<Enterprise>(e => e.UsingDept, UsingDeptIdProperty);
        ///<summary>项目主导部门对接人</summary>
        [Required, CYVIVO.ObjectModel.Label("项目主导部门对接人")]
        public static readonly IRefIdProperty ContactPersonIdProperty = P<EquipChange>.RegisterRefId<double>(e=> e.ContactPersonId, ReferenceType.Weak);
        /// <summary>
        /// The contact person is a second Employee reference, separate from Applicant. Only its
        /// Code is exposed as a view, through ContactPersonCodeProperty.
        /// </summary>
        public static readonly RefEntityProperty<Employee> ContactPersonProperty = P<EquipChange>.RegisterRef<Employee>(e => e.ContactPerson, ContactPersonIdProperty);
        ///<summary>技改原因</summary>
        [CYVIVO.ObjectModel.Label("技改原因")]
        public static readonly Property<string> ChangeReasonProperty = P<EquipChange>.Register(e => e.ChangeReason);
        ///<summary>OaNo</summary>
        [CYVIVO.ObjectModel.Label("OaNo")]
        public static readonly Property<string> OaNoProperty = P<EquipChange>.Register(e => e.OaNo);
        ///<summary>设备清单</summary>
        [CYVIVO.ObjectModel.Label("设备清单")]
        public static readonly ListProperty<EntityList<EquipChangeDetail>> EquipChangeDetailListProperty = P<EquipChange>.RegisterList(e => e.EquipChangeDetailList);
        ///<summary>申请人(View)</summary>
        [CYVIVO.ObjectModel.Label("申请人")]
        public static readonly Property<string> ApplicantNameProperty = P<EquipChange>.RegisterView(e => e.ApplicantName, p=>p.Applicant.Name);
        ///<summary>申请人编码(View)</summary>
        [CYVIVO.ObjectModel.Label("申请人编码")]
        public static readonly Property<string> ApplicantCodeProperty = P<EquipChange>.RegisterView(e => e.ApplicantCode, p=>p.Applicant.Code);
        ///<summary>申请立项部门(View)</summary>
        [CYVIVO.ObjectModel.Label("申请立项部门")]
        public static readonly Property<string> ApplicantDeptNameProperty = P<EquipChange>.RegisterView(e => e.ApplicantDeptName, p=>p.ApplicantDept.Name);
        ///<summary>设备使用部门(View)</summary>
        [CYVIVO.ObjectModel.Label("设备使用部门")]
        public static readonly Property<string> UsingDeptNameProperty = P<EquipChange>.RegisterView(e => e.UsingDeptName, p=>p.UsingDept.Name);
        ///<summary>对接人编码(View)</summary>
        [CYVIVO.ObjectModel.Label("对接人编码")]
        public static readonly Property<string> ContactPersonCodeProperty = P<EquipChange>.RegisterView(e => e.ContactPersonCode, p=>p.ContactPerson.Code);

        /// <summary>
        /// No instance property below stores a value itself: each getter and setter passes straight
        /// to its registered Property field.
        /// </summary>
        [NotMapped]
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// State is nullable even though its registration carries Required, so a state that was
        /// never set reads back as null rather than as an enum value.
        /// </summary>
        [NotMapped]
        public StateEnum? State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// The id accessors go through GetRefId and SetRefId, so the reference can be set from a
        /// number alone, without an Employee instance in hand.
        /// </summary>
        [NotMapped]
        public double ApplicantId
        {
            get { return GetRefId(ApplicantIdProperty); }
            set { SetRefId(ApplicantIdProperty, value); }
        }

        /// <summary>
        /// Reading Applicant resolves the reference through GetRefEntity. Assigning it goes through
        /// SetRefEntity on the same reference that ApplicantId holds.
        /// </summary>
        [NotMapped]
        public Employee Applicant
        {
            get { return GetRefEntity(ApplicantProperty); }
            set { SetRefEntity(ApplicantProperty, value); }
        }

        [NotMapped]
        public double ApplicantDeptId
        {
            get { return GetRefId(ApplicantDeptIdProperty); }
            set { SetRefId(ApplicantDeptIdProperty, value); }
        }

        [NotMapped]
        public Enterprise ApplicantDept
        {
            get { return GetRefEntity(ApplicantDeptProperty); }
            set { SetRefEntity(ApplicantDeptProperty, value); }
        }

        [NotMapped]
        public string ChangeProName
        {
            get { return GetProperty(ChangeProNameProperty); }
            set { SetProperty(ChangeProNameProperty, value); }
        }

        [NotMapped]
        public string ChangeEquipName
        {
            get { return GetProperty(ChangeEquipNameProperty); }
            set { SetProperty(ChangeEquipNameProperty, value); }
        }

        /// <summary>
        /// ExpectCycle is a plain decimal count, read together with CycleUnit.
        /// EquipChangeController.GetExpectCycle offers 1 to 31 for Day and 1 to 12 for any other
        /// unit.
        /// </summary>
        [NotMapped]
        public decimal ExpectCycle
        {
            get { return GetProperty(ExpectCycleProperty); }
            set { SetProperty(ExpectCycleProperty, value); }
        }

        /// <summary>
        /// CycleUnit determines how ExpectCycle is read. It is also the value that selects the day
        /// list or the month list in EquipChangeController.GetExpectCycle.
        /// </summary>
        [NotMapped]
        public CycleUnitEnum CycleUnit
        {
            get { return GetProperty(CycleUnitProperty); }
            set { SetProperty(CycleUnitProperty, value); }
        }

        [NotMapped]
        public double UsingDeptId
        {
            get { return GetRefId(UsingDeptIdProperty); }
            set { SetRefId(UsingDeptIdProperty, value); }
        }

        [NotMapped]
        public Enterprise UsingDept
        {
            get { return GetRefEntity(UsingDeptProperty); }
            set { SetRefEntity(UsingDeptProperty, value); }
        }

        [NotMapped]
        public double ContactPersonId
        {
            get { return GetRefId(ContactPersonIdProperty); }
            set { SetRefId(ContactPersonIdProperty, value); }
        }

        [NotMapped]
        public Employee ContactPerson
        {
            get { return GetRefEntity(ContactPersonProperty); }
            set { SetRefEntity(ContactPersonProperty, value); }
        }

        [NotMapped]
        public string ChangeReason
        {
            get { return GetProperty(ChangeReasonProperty); }
            set { SetProperty(ChangeReasonProperty, value); }
        }

        [NotMapped]
        public string OaNo
        {
            get { return GetProperty(OaNoProperty); }
            set { SetProperty(OaNoProperty, value); }
        }

        /// <summary>
        /// The equipment lines form a composed child list of EquipChangeDetail, and each line's
        /// EquipChangeId points back here as a Parent reference. There is no setter: callers add
        /// and remove items on the list that GetLazyList returns.
        /// </summary>
        [NotMapped]
        [Composition]
        public EntityList<EquipChangeDetail> EquipChangeDetailList
        {
            get { return GetLazyList(EquipChangeDetailListProperty); }
        }

        /// <summary>
        /// The view properties from here on have no setter. Each value comes from the path given at
        /// registration; for example, ApplicantName follows Applicant.Name. DirectlySet(Phantom =
        /// true) pairs with the EnablePhantoms call in EquipChangeConfig.
        /// </summary>
        [NotMapped, DirectlySet(Phantom = true)]
        public string ApplicantName
        {
            get { return GetProperty(ApplicantNameProperty); }
        }

        /// <summary>
        /// ApplicantCode follows the same Applicant reference as ApplicantName but takes Code
        /// instead of Name.
        /// </summary>
        [NotMapped, DirectlySet(Phantom = true)]
        public string ApplicantCode
        {
            get { return GetProperty(ApplicantCodeProperty); }
        }

        [NotMapped, DirectlySet(Phantom = true)]
        public string ApplicantDeptName
        {
            get { return GetProperty(ApplicantDeptNameProperty); }
        }

        [NotMapped, DirectlySet(Phantom = true)]
        public string UsingDeptName
        {
            get { return GetProperty(UsingDeptNameProperty); }
        }

        /// <summary>
        /// ContactPersonCode is the only view over ContactPerson; the contact person's name is not
        /// exposed on this entity.
        /// </summary>
        [NotMapped, DirectlySet(Phantom = true)]
        public string ContactPersonCode
        {
            get { return GetProperty(ContactPersonCodeProperty); }
        }
        #endregion //Properties
    }
}
