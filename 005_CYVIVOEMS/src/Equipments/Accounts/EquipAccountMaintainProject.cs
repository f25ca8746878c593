/*
 * Links one equipment account to one maintenance project detail and keeps the date of that
 * project's last maintenance. Each link is held twice: as a double reference id, and as an entity
 * property registered on that id. The account link is a containment reference and the project link
 * a plain reference. Name, cycle type and cycle length are read-only view properties read along
 * the path through ProjectDetail. The config class maps the entity to table EMS_EQUIP_MT_PRJ and
 * enables phantoms. EquipController reads these rows by account ids, or by account ids and detail
 * ids together.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.EMS.Projects;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Equipments.Accounts
{
    /// <summary>
    /// 设备台账保养项目
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("设备台账保养项目")]
    public class EquipAccountMaintainProject : DataEntity
    {
        /// <summary>
        /// 项目明细
        /// </summary>
        public static readonly IRefIdProperty ProjectDetailIdProperty = P<EquipAccountMaintainProject>.RegisterRefId(e => e.ProjectDetailId, ReferenceType.Reference);
        /// <summary>
        /// EquipController.GetProjectByAccountAndDetailId filters on this id together with
        /// EquipAccountId.
        /// </summary>
        public double ProjectDetailId { get { return GetRefId(ProjectDetailIdProperty); } set { SetRefId(ProjectDetailIdProperty, value); } }

        /// <summary>
        /// Registered on ProjectDetailIdProperty, so the id and this entity describe one single
        /// link; the view properties below read through it.
        /// </summary>
        public static readonly RefEntityProperty<ProjectDetail> ProjectDetailProperty = P<EquipAccountMaintainProject>.RegisterRef(e => e.ProjectDetail, ProjectDetailIdProperty);
        public ProjectDetail ProjectDetail { get { return GetRefEntity(ProjectDetailProperty); } set { SetRefEntity(ProjectDetailProperty, value); } }

        /// <summary>
        /// 设备台账
        /// </summary>
        public static readonly IRefIdProperty EquipAccountIdProperty = P<EquipAccountMaintainProject>.RegisterRefId(e => e.EquipAccountId, ReferenceType.Containment);
        /// <summary>
        /// Containment reference to the owning account; GetMaintainProjectsOfAccounts selects rows
        /// by this id.
        /// </summary>
        public double EquipAccountId { get { return GetRefId(EquipAccountIdProperty); } set { SetRefId(EquipAccountIdProperty, value); } }

        public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty = P<EquipAccountMaintainProject>.RegisterRef(e => e.EquipAccount, EquipAccountIdProperty);
        public EquipAccount EquipAccount { get { return GetRefEntity(EquipAccountProperty); } set { SetRefEntity(EquipAccountProperty, value); } }

        /// <summary>
        /// 最后保养时间
        /// </summary>
        [Label("最后保养时间")]
        public static readonly Property<DateTime?> LastMaintainDateProperty = P<EquipAccountMaintainProject>.Register(e => e.LastMaintainDate);
        /// <summary>
        /// Nullable and null until set; apart from the two reference ids, it is the only value this
        /// entity stores for itself rather than reading through ProjectDetail.
        /// </summary>
        public DateTime? LastMaintainDate { get { return GetProperty(LastMaintainDateProperty); } set { SetProperty(LastMaintainDateProperty, value); } }

        /// <summary>
        /// 项目名称
        /// </summary>
        [Label("项目名称")]
        public static readonly Property<string> ProjectNameProperty = P<EquipAccountMaintainProject>.RegisterView(e => e.ProjectName, p => p.ProjectDetail.Name);
        /// <summary>
        /// Getter only: the value comes from ProjectDetail.Name through the registered view path
        /// and cannot be assigned here.
        /// </summary>
        public string ProjectName { get { return GetProperty(ProjectNameProperty); } }

        /// <summary>
        /// 周期类型
        /// </summary>
        [Label("周期类型")]
        public static readonly Property<CycleType> CycleTypeProperty = P<EquipAccountMaintainProject>.RegisterView(e => e.CycleType, p => p.ProjectDetail.CycleType);
        public CycleType CycleType { get { return GetProperty(CycleTypeProperty); } }

        /// <summary>
        /// 项目周期
        /// </summary>
        [Label("项目周期")]
        public static readonly Property<int?> ProjectCycleProperty = P<EquipAccountMaintainProject>.RegisterView(e => e.ProjectCycle, p => p.ProjectDetail.ProjectCycle);
        /// <summary>
        /// Nullable int, read through ProjectDetail in the same way as CycleType.
        /// </summary>
        public int? ProjectCycle { get { return GetProperty(ProjectCycleProperty); } }
    }

    internal class EquipAccountMaintainProjectConfig : EntityConfig<EquipAccountMaintainProject>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties is called instead of naming columns one by one.
            Meta.MapTable("EMS_EQUIP_MT_PRJ").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
