/*
 * Describes one operation permission row, which pairs a permission type with a WIP resource and
 * sits under a parent scheduling permission record. Each reference is held twice: once as a double
 * id property and once as an entity property registered against that id. Both are read and written
 * through the base entity's ref helpers. The config maps every property onto
 * APS_SCHEDULING_OPERATION and turns phantoms off for these rows.
 */
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;
using System;

namespace CYVIVO.APS.SchedulingPermissions
{
    [Serializable]
    [ChildEntity]
    [Label("排产操作权限")]
    public class SchedulingOperationPermission : DataEntity
    {
        /// <summary>
        /// Normal reference to the WIP resource. GetRefId's result is cast to double, the id type
        /// used by every reference in this document.
        /// </summary>
        public static readonly IRefIdProperty WipResourceIdProperty = P<SchedulingOperationPermission>.RegisterRefId(e => e.WipResourceId, ReferenceType.Normal);
        public double WipResourceId
        {
            get { return (double)base.GetRefId(WipResourceIdProperty); }
            set { base.SetRefId(WipResourceIdProperty, value); }
        }

        /// <summary>
        /// Registered on WipResourceIdProperty, so the entity and the id describe the same link,
        /// whichever of SetRefEntity or SetRefId is used.
        /// </summary>
        public static readonly RefEntityProperty<WipResource> WipResourceProperty = P<SchedulingOperationPermission>.RegisterRef(e => e.WipResource, WipResourceIdProperty);
        public WipResource WipResource
        {
            get { return base.GetRefEntity(WipResourceProperty); }
            set { base.SetRefEntity(WipResourceProperty, value); }
        }

        [Label("权限类型")]
        public static readonly Property<PermissionType> PermissionTypeProperty = P<SchedulingOperationPermission>.Register(e => e.PermissionType);
        public PermissionType PermissionType
        {
            get { return base.GetProperty(PermissionTypeProperty); }
            set { this.SetProperty(PermissionTypeProperty, value); }
        }

        /// <summary>
        /// Parent reference, matching the ChildEntity attribute. It ties each row to the
        /// SchedulingPermission whose lazy list holds these rows.
        /// </summary>
        public static readonly IRefIdProperty SchedulingPermissionIdProperty = P<SchedulingOperationPermission>.RegisterRefId(e => e.SchedulingPermissionId, ReferenceType.Parent);
        public double SchedulingPermissionId
        {
            get { return (double)base.GetRefId(SchedulingPermissionIdProperty); }
            set { base.SetRefId(SchedulingPermissionIdProperty, value); }
        }

        public static readonly RefEntityProperty<SchedulingPermission> SchedulingPermissionProperty = P<SchedulingOperationPermission>.RegisterRef(e => e.SchedulingPermission, SchedulingPermissionIdProperty);
        public SchedulingPermission SchedulingPermission
        {
            get { return base.GetRefEntity(SchedulingPermissionProperty); }
            set { base.SetRefEntity(SchedulingPermissionProperty, value); }
        }
    }

    internal class SchedulingOperationPermissionConfig : CYVIVO.MetaModel.EntityConfig<SchedulingOperationPermission>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("APS_SCHEDULING_OPERATION").MapAllProperties();
            // Phantoms are disabled for these child rows, whereas the parent SchedulingPermission
            // config enables them.
            this.Meta.DisablePhantoms();
        }
    }
}
