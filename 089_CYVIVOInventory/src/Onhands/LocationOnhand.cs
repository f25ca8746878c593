/*
 * Holds stock per location, summed by item and storer/project/task, without splitting by batch or
 * LPN. It builds on the keys and quantities inherited from BaseOnhand. Most members are plain
 * stored properties. LocationId is a read-only view onto the inherited StorageLocationId, so code
 * can use either name. The config maps the entity to INV_LOCATION_ONHAND and enables phantoms, as
 * the batch/LPN config does.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Onhands
{
    /// <summary>
    /// 库位库存：库位 + 物料 + 货主/项目/任务 汇总（不分批次与LPN）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("库位库存")]
    public class LocationOnhand : BaseOnhand
    {
        #region Property

        /// <summary>
        /// RegisterView binds LocationId to the StorageLocationId path, so a query on
        /// LocationIdProperty works against the inherited location value; there is no setter, so
        /// change StorageLocationId instead.
        /// </summary>
        [Label("库位")]
        public static readonly Property<double> LocationIdProperty = P<LocationOnhand>.RegisterView(e => e.LocationId, p => p.StorageLocationId);
        /// <summary>库位Id（即 StorageLocationId）</summary>
        public double LocationId
        {
            // Reads the inherited field directly rather than through LocationIdProperty.
            get { return this.StorageLocationId; }
        }

        [Label("货主")]
        public static readonly Property<string> StorerCodeProperty = P<LocationOnhand>.Register(e => e.StorerCode);
        public string StorerCode
        {
            get { return GetProperty(StorerCodeProperty); }
            set { SetProperty(StorerCodeProperty, value); }
        }

        [Label("项目号")]
        public static readonly Property<string> ProjectNoProperty = P<LocationOnhand>.Register(e => e.ProjectNo);
        public string ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }

        [Label("任务号")]
        public static readonly Property<string> TaskNoProperty = P<LocationOnhand>.Register(e => e.TaskNo);
        public string TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value); }
        }

        [Label("分配数量")]
        public static readonly Property<decimal> AllottedQtyProperty = P<LocationOnhand>.Register(e => e.AllottedQty);
        public decimal AllottedQty
        {
            get { return GetProperty(AllottedQtyProperty); }
            set { SetProperty(AllottedQtyProperty, value); }
        }

        [Label("冻结数量")]
        public static readonly Property<decimal> FreezingQtyProperty = P<LocationOnhand>.Register(e => e.FreezingQty);
        public decimal FreezingQty
        {
            get { return GetProperty(FreezingQtyProperty); }
            set { SetProperty(FreezingQtyProperty, value); }
        }

        /// <summary>
        /// AvailableQty is a stored value here. Unlike LotLpnOnhand, this class has no method that
        /// derives it from allotted and frozen quantities, so whatever writes the quantities must
        /// also set this one.
        /// </summary>
        [Label("可用数量")]
        public static readonly Property<decimal> AvailableQtyProperty = P<LocationOnhand>.Register(e => e.AvailableQty);
        public decimal AvailableQty
        {
            get { return GetProperty(AvailableQtyProperty); }
            set { SetProperty(AvailableQtyProperty, value); }
        }
        #endregion
    }

    internal class LocationOnhandConfig : EntityConfig<LocationOnhand>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("INV_LOCATION_ONHAND").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
