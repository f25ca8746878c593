/*
 * Links an equipment model to one check project detail. The model link is a Parent reference and
 * the project link a Normal reference. Each link is held as a double id plus an entity property
 * registered on that id. ProjectName is a read-only view of the detail's name. The config maps the
 * entity to table EMS_EQUIP_MODEL_CK_PRJ with phantoms enabled.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.EMS.Projects;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Equipments.Models
{
    /// <summary>
    /// 设备型号点检项目
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("设备型号点检项目")]
    public class EquipModelCheckProject : DataEntity
    {
        /// <summary>
        /// 设备型号
        /// </summary>
        public static readonly IRefIdProperty EquipModelIdProperty = P<EquipModelCheckProject>.RegisterRefId(e => e.EquipModelId, ReferenceType.Parent);
        /// <summary>
        /// The value returned by GetRefId is cast to double; this id ties the row to its parent
        /// model.
        /// </summary>
        public double EquipModelId { get { return (double)GetRefId(EquipModelIdProperty); } set { SetRefId(EquipModelIdProperty, value); } }

        /// <summary>
        /// Registered on EquipModelIdProperty, so the id and the entity describe the same parent
        /// link.
        /// </summary>
        public static readonly RefEntityProperty<EquipModel> EquipModelProperty = P<EquipModelCheckProject>.RegisterRef(e => e.EquipModel, EquipModelIdProperty);
        public EquipModel EquipModel { get { return GetRefEntity(EquipModelProperty); } set { SetRefEntity(EquipModelProperty, value); } }

        /// <summary>
        /// 项目明细
        /// </summary>
        public static readonly IRefIdProperty ProjectDetailIdProperty = P<EquipModelCheckProject>.RegisterRefId(e => e.ProjectDetailId, ReferenceType.Normal);
        /// <summary>
        /// A Normal reference, unlike the Parent link above; ProjectName reads through it.
        /// </summary>
        public double ProjectDetailId { get { return (double)GetRefId(ProjectDetailIdProperty); } set { SetRefId(ProjectDetailIdProperty, value); } }

        public static readonly RefEntityProperty<ProjectDetail> ProjectDetailProperty = P<EquipModelCheckProject>.RegisterRef(e => e.ProjectDetail, ProjectDetailIdProperty);
        public ProjectDetail ProjectDetail { get { return GetRefEntity(ProjectDetailProperty); } set { SetRefEntity(ProjectDetailProperty, value); } }

        /// <summary>
        /// 项目名称
        /// </summary>
        [Label("项目名称")]
        public static readonly Property<string> ProjectNameProperty = P<EquipModelCheckProject>.RegisterView(e => e.ProjectName, p => p.ProjectDetail.Name);
        /// <summary>
        /// Getter only; the value is read from ProjectDetail.Name through the view path registered
        /// above.
        /// </summary>
        public string ProjectName { get { return GetProperty(ProjectNameProperty); } }
    }

    internal class EquipModelCheckProjectConfig : EntityConfig<EquipModelCheckProject>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("EMS_EQUIP_MODEL_CK_PRJ").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
