/*
 * Declares the persisted entity for a person notified about a repair application, together with
 * its table mapping. RepairNotice keeps an Employee reference, a user code and name, a job type of
 * EmployeeType, and a parent reference to the owning Repair, each stored through a registered
 * managed property. RepairNoticeConfig maps the entity to EMS_REPAIR_NOTICE, sets the UserCode
 * column length, and enables phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using System;

namespace CYVIVO.EMS.Repairs.Manages
{
    /// <summary>
    /// 维修通知人员(派工、强制)。
    /// </summary>
    [Serializable]
    [CYVIVO.Domain.RootEntity]
    [Label("通知人员")]
    public class RepairNotice : DataEntity
    {
        #region Property EmployeeId

        /// <summary>
        /// 通知人员Id。
        /// </summary>
        [Label("通知人员")]
        public static readonly CYVIVO.Domain.IRefIdProperty EmployeeIdProperty
            = P<RepairNotice>.RegisterRefId<double>(e => e.EmployeeId, ReferenceType.Normal);
        /// <summary>
        /// 通知人员Id。
        /// </summary>
        public double EmployeeId
        {
            // The result of GetRefId is cast straight to double, so this reference is treated as
            // required, unlike the nullable ids in the config values.
            get { return (double)GetRefId(EmployeeIdProperty); }
            set { this.SetRefId(EmployeeIdProperty, value); }
        }

        /// <summary>
        /// 通知人员。
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Resources.Employees.Employee> EmployeeProperty
            = P<RepairNotice>.RegisterRef<CYVIVO.Resources.Employees.Employee>(e => e.Employee, EmployeeIdProperty);
        /// <summary>
        /// 通知人员。
        /// </summary>
        public CYVIVO.Resources.Employees.Employee Employee
        {
            // Resolved via EmployeeProperty, which is registered on EmployeeIdProperty, so the
            // entity and EmployeeId describe the same reference.
            get { return this.GetRefEntity<CYVIVO.Resources.Employees.Employee>(EmployeeProperty); }
            set { this.SetRefEntity(EmployeeProperty, value); }
        }
        #endregion

        #region Property UserCode

        /// <summary>
        /// 通知用户编码。
        /// </summary>
        [Label("通知用户编码")]
        [MaxLength(1000)]
        public static readonly CYVIVO.Domain.Property<string> UserCodeProperty
            = P<RepairNotice>.Register<string>(e => e.UserCode);
        /// <summary>
        /// 通知用户编码。
        /// </summary>
        public string UserCode
        {
            // A plain string property; its database column length is set separately in
            // RepairNoticeConfig.
            get { return this.GetProperty(UserCodeProperty); }
            set { this.SetProperty(UserCodeProperty, value); }
        }
        #endregion

        #region Property UserName

        /// <summary>
        /// 通知用户名称。
        /// </summary>
        [Label("通知用户名称")]
        public static readonly CYVIVO.Domain.Property<string> UserNameProperty
            = P<RepairNotice>.Register<string>(e => e.UserName);
        /// <summary>
        /// 通知用户名称。
        /// </summary>
        public string UserName
        {
            // Stored alongside UserCode, with no length setting of its own in the config below.
            get { return this.GetProperty(UserNameProperty); }
            set { this.SetProperty(UserNameProperty, value); }
        }
        #endregion

        #region Property JobType

        /// <summary>
        /// 职务( 应该是班组 下的角色)。
        /// </summary>
        [Label("职务( 应该是班组 下的角色)")]
        public static readonly CYVIVO.Domain.Property<EmployeeType> JobTypeProperty
            = P<RepairNotice>.Register<EmployeeType>(e => e.JobType);
        /// <summary>
        /// 职务( 应该是班组 下的角色)。
        /// </summary>
        public EmployeeType JobType
        {
            // Typed as EmployeeType, so only values of that enum can be assigned.
            get { return this.GetProperty(JobTypeProperty); }
            set { this.SetProperty(JobTypeProperty, value); }
        }
        #endregion

        #region Property RepairId

        /// <summary>
        /// 所属维修申请单 Repair。
        /// </summary>
        [Label("所属维修申请单 Repair")]
        public static readonly CYVIVO.Domain.IRefIdProperty RepairIdProperty
            = P<RepairNotice>.RegisterRefId<double>(e => e.RepairId, ReferenceType.Parent);
        /// <summary>
        /// 所属维修申请单 Repair。
        /// </summary>
        public double RepairId
        {
            // Registered with ReferenceType.Parent, which marks Repair as the owner of this
            // notice, whereas EmployeeId uses ReferenceType.Normal.
            get { return (double)GetRefId(RepairIdProperty); }
            set { this.SetRefId(RepairIdProperty, value); }
        }

        /// <summary>
        /// 所属维修申请单 Repair。
        /// </summary>
        public static readonly RefEntityProperty<Repair> RepairProperty
            = P<RepairNotice>.RegisterRef<Repair>(e => e.Repair, RepairIdProperty);
        /// <summary>
        /// 所属维修申请单 Repair。
        /// </summary>
        public Repair Repair
        {
            // Returns the Repair entity for RepairId, resolved through RepairProperty, which is
            // registered on RepairIdProperty.
            get { return this.GetRefEntity<Repair>(RepairProperty); }
            set { this.SetRefEntity(RepairProperty, value); }
        }
        #endregion


    }

    /// <summary>
    /// 维修通知人员(派工、强制)。
    /// </summary>
    internal class RepairNoticeConfig : CYVIVO.MetaModel.EntityConfig<RepairNotice>
    {
        protected override void ConfigMeta()
        {
            // Maps RepairNotice to EMS_REPAIR_NOTICE; the UserCode length setting below is applied
            // on top of this mapping.
            Meta.MapTable("EMS_REPAIR_NOTICE").MapAllProperties();
            // Sets the UserCode column length to 2000, after all properties have been mapped
            // above.
            Meta.Property(RepairNotice.UserCodeProperty).ColumnMeta.HasLength(2000);

            //--由CodeConfigDescriptionClassWriter输出开始--

            this.Meta.EnablePhantoms();//生成Phantom代码

            //--由CodeConfigDescriptionClassWriter输出结束--
        }
    }
}
