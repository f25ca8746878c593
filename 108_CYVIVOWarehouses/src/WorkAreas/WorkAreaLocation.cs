/*
 * Links one storage location to a work area. The row is a child of WorkArea through a Parent
 * reference, so these rows form WorkArea.WorkAreaLocationList. It holds a Normal reference to a
 * StorageLocation and shows that location's code as a read-only view value, which is also its
 * display member. The config maps these rows to WH_WORK_AREA_LOC.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 工作区库位
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("工作区库位")]
    [DisplayMember(nameof(StorageLocationCode))]
    public class WorkAreaLocation : DataEntity
    {
        /// <summary>
        /// 工作区
        /// </summary>
        [Label("工作区")]
        public static readonly IRefIdProperty WorkAreaIdProperty = P<WorkAreaLocation>.RegisterRefId(e => e.WorkAreaId, ReferenceType.Parent);
        /// <summary>
        /// The Parent reference makes the work area own this row. It is the key that WorkArea's
        /// lazy list follows.
        /// </summary>
        public double WorkAreaId
        {
            get { return (double)GetRefId(WorkAreaIdProperty); }
            set { SetRefId(WorkAreaIdProperty, value); }
        }
        public static readonly RefEntityProperty<WorkArea> WorkAreaProperty = P<WorkAreaLocation>.RegisterRef(e => e.WorkArea, WorkAreaIdProperty);
        public WorkArea WorkArea
        {
            get { return GetRefEntity(WorkAreaProperty); }
            set { SetRefEntity(WorkAreaProperty, value); }
        }

        /// <summary>
        /// 库位
        /// </summary>
        [Label("库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<WorkAreaLocation>.RegisterRefId(e => e.StorageLocationId, ReferenceType.Normal);
        /// <summary>
        /// A Normal reference: the storage location is only referred to here and is not owned by
        /// the work area.
        /// </summary>
        public double StorageLocationId
        {
            get { return (double)GetRefId(StorageLocationIdProperty); }
            set { SetRefId(StorageLocationIdProperty, value); }
        }
        /// <summary>
        /// Bound to StorageLocationIdProperty, so the entity reference and the id stay one link.
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<WorkAreaLocation>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
        public StorageLocation StorageLocation
        {
            get { return GetRefEntity(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }

        /// <summary>
        /// 库位编码
        /// </summary>
        [Label("库位编码")]
        public static readonly Property<string> StorageLocationCodeProperty = P<WorkAreaLocation>.RegisterView(e => e.StorageLocationCode, p => p.StorageLocation.Code);
        /// <summary>
        /// Read-only and derived from StorageLocation.Code, so it changes only when the linked
        /// location does.
        /// </summary>
        public string StorageLocationCode
        {
            get { return GetProperty(StorageLocationCodeProperty); }
        }

    }

    /// <summary>
    /// 工作区库位映射到表 WH_WORK_AREA_LOC
    /// </summary>
    internal class WorkAreaLocationConfig : EntityConfig<WorkAreaLocation>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property to WH_WORK_AREA_LOC. No column is
            // excluded.
            Meta.MapTable("WH_WORK_AREA_LOC").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
