/*
 * Holds per-location operation settings as a root entity: put-away mode, pick mode, pick order,
 * whether put-away is allowed, and flags for receiving staging and shipping staging. Each record
 * points at one StorageLocation through a reference Id. StorageLocationCode is a read-only view of
 * that location's Code and is also the display member. Every value lives in a registered managed
 * property that is read and written through GetProperty and SetProperty. The config class maps all
 * registered properties to table WH_LOC_OPERATION, and WarehouseController.ValidateIsFocusLocation
 * reads IsFocus from this entity when the location's own flag is not set.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 库位作业设置：库位的上架与拣货方式、拣货顺序与上架、暂存用途
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("库位作业设置")]
    [DisplayMember(nameof(StorageLocationCode))]
    public class StorageLocationOperation : DataEntity
    {
        /// <summary>
        /// 库位
        /// </summary>
        [Label("库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<StorageLocationOperation>.RegisterRefId(e => e.StorageLocationId, ReferenceType.Normal);
        /// <summary>
        /// The Id is a double; the getter casts what GetRefId returns, and the setter stores the
        /// value through the reference Id property.
        /// </summary>
        public double StorageLocationId
        {
            get { return (double)GetRefId(StorageLocationIdProperty); }
            set { SetRefId(StorageLocationIdProperty, value); }
        }
        /// <summary>
        /// Registered on StorageLocationIdProperty, so this navigation property and
        /// StorageLocationId describe the same reference.
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<StorageLocationOperation>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
        public StorageLocation StorageLocation
        {
            get { return GetRefEntity(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }

        /// <summary>
        /// 库位编码
        /// </summary>
        [Label("库位编码")]
        public static readonly Property<string> StorageLocationCodeProperty = P<StorageLocationOperation>.RegisterView(e => e.StorageLocationCode, p => p.StorageLocation.Code);
        /// <summary>
        /// Has no setter; the view registration derives the value from StorageLocation.Code.
        /// </summary>
        public string StorageLocationCode
        {
            get { return GetProperty(StorageLocationCodeProperty); }
        }

        /// <summary>
        /// 上架处理方式
        /// </summary>
        [Label("上架处理方式")]
        public static readonly Property<UpProcessType> UpProcessProperty = P<StorageLocationOperation>.Register(e => e.UpProcess);
        public UpProcessType UpProcess
        {
            get { return GetProperty(UpProcessProperty); }
            set { SetProperty(UpProcessProperty, value); }
        }

        /// <summary>
        /// 拣货处理方式
        /// </summary>
        [Label("拣货处理方式")]
        public static readonly Property<PickProcessType> PickProcessProperty = P<StorageLocationOperation>.Register(e => e.PickProcess);
        public PickProcessType PickProcess
        {
            get { return GetProperty(PickProcessProperty); }
            set { SetProperty(PickProcessProperty, value); }
        }

        /// <summary>
        /// 拣货顺序
        /// </summary>
        [Label("拣货顺序")]
        public static readonly Property<int> PickOrderIndexProperty = P<StorageLocationOperation>.Register(e => e.PickOrderIndex);
        /// <summary>
        /// A plain int; this class checks neither its range nor its uniqueness.
        /// </summary>
        public int PickOrderIndex
        {
            get { return GetProperty(PickOrderIndexProperty); }
            set { SetProperty(PickOrderIndexProperty, value); }
        }

        /// <summary>
        /// 是否可上架
        /// </summary>
        [Label("是否可上架")]
        public static readonly Property<bool> IsLayInProperty = P<StorageLocationOperation>.Register(e => e.IsLayIn);
        public bool IsLayIn
        {
            get { return GetProperty(IsLayInProperty); }
            set { SetProperty(IsLayInProperty, value); }
        }

        /// <summary>
        /// 是否收货暂存
        /// </summary>
        [Label("是否收货暂存")]
        public static readonly Property<bool> IsTemporaryProperty = P<StorageLocationOperation>.Register(e => e.IsTemporary);
        /// <summary>
        /// The receiving-staging flag, going by its label; nothing in this class ties it to
        /// IsFocus, so both can be true at once.
        /// </summary>
        public bool IsTemporary
        {
            get { return GetProperty(IsTemporaryProperty); }
            set { SetProperty(IsTemporaryProperty, value); }
        }

        /// <summary>
        /// 是否发货暂存
        /// </summary>
        [Label("是否发货暂存")]
        public static readonly Property<bool> IsFocusProperty = P<StorageLocationOperation>.Register(e => e.IsFocus);
        /// <summary>
        /// The shipping-staging flag; ValidateIsFocusLocation accepts a location when either this
        /// flag or the location's own IsFocus is true.
        /// </summary>
        public bool IsFocus
        {
            get { return GetProperty(IsFocusProperty); }
            set { SetProperty(IsFocusProperty, value); }
        }

    }

    /// <summary>
    /// 库位作业设置映射到表 WH_LOC_OPERATION
    /// </summary>
    internal class StorageLocationOperationConfig : EntityConfig<StorageLocationOperation>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property, so a property added above is mapped
            // as well.
            Meta.MapTable("WH_LOC_OPERATION").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
