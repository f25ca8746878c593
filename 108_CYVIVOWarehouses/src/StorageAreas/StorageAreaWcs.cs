/*
 * Stores, for each storage area, up to four batch fields that the deep and shallow locations in
 * one aisle must share; the table is WH_AREA_WCS. The area link is a required id paired with an
 * entity property, and StorageAreaCode is a read-only view used for display. The four LotRequire
 * slots are independent nullable LotType values. WarehouseController.GetStorageAreaWcss loads
 * these rows by area id.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 库区立库配置：立体库同一巷道深浅库位放货时须一致的批次要求（依次填写，最多四项）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("库区立库配置")]
    [DisplayMember(nameof(StorageAreaCode))]
    public class StorageAreaWcs : DataEntity
    {
        /// <summary>
        /// 库区
        /// </summary>
        [Label("库区")]
        public static readonly IRefIdProperty StorageAreaIdProperty = P<StorageAreaWcs>.RegisterRefId(e => e.StorageAreaId, ReferenceType.Normal);
        /// <summary>
        /// Required area id. GetStorageAreaWcss matches rows on this value, so if one area has
        /// several rows, all of them are returned.
        /// </summary>
        public double StorageAreaId
        {
            get { return (double)GetRefId(StorageAreaIdProperty); }
            set { SetRefId(StorageAreaIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageArea> StorageAreaProperty = P<StorageAreaWcs>.RegisterRef(e => e.StorageArea, StorageAreaIdProperty);
        public StorageArea StorageArea
        {
            get { return GetRefEntity(StorageAreaProperty); }
            set { SetRefEntity(StorageAreaProperty, value); }
        }

        /// <summary>
        /// 库区编码
        /// </summary>
        [Label("库区编码")]
        public static readonly Property<string> StorageAreaCodeProperty = P<StorageAreaWcs>.RegisterView(e => e.StorageAreaCode, p => p.StorageArea.Code);
        /// <summary>
        /// Read through the StorageArea reference and has no setter. It is the display member, so a
        /// row shows as its area's code.
        /// </summary>
        public string StorageAreaCode
        {
            get { return GetProperty(StorageAreaCodeProperty); }
        }

        /// <summary>
        /// 批次要求1
        /// </summary>
        [Label("批次要求1")]
        public static readonly Property<LotType?> LotRequire1Property = P<StorageAreaWcs>.Register(e => e.LotRequire1);
        /// <summary>
        /// Null means the slot is empty. The class does not check that slots are filled in order or
        /// that they hold different values. For example, slots 1 and 3 could both hold 批次 (0) while
        /// slot 2 is null.
        /// </summary>
        public LotType? LotRequire1
        {
            get { return GetProperty(LotRequire1Property); }
            set { SetProperty(LotRequire1Property, value); }
        }

        /// <summary>
        /// 批次要求2
        /// </summary>
        [Label("批次要求2")]
        public static readonly Property<LotType?> LotRequire2Property = P<StorageAreaWcs>.Register(e => e.LotRequire2);
        public LotType? LotRequire2
        {
            get { return GetProperty(LotRequire2Property); }
            set { SetProperty(LotRequire2Property, value); }
        }

        /// <summary>
        /// 批次要求3
        /// </summary>
        [Label("批次要求3")]
        public static readonly Property<LotType?> LotRequire3Property = P<StorageAreaWcs>.Register(e => e.LotRequire3);
        public LotType? LotRequire3
        {
            get { return GetProperty(LotRequire3Property); }
            set { SetProperty(LotRequire3Property, value); }
        }

        /// <summary>
        /// 批次要求4
        /// </summary>
        [Label("批次要求4")]
        public static readonly Property<LotType?> LotRequire4Property = P<StorageAreaWcs>.Register(e => e.LotRequire4);
        /// <summary>
        /// This is the fourth and last slot. A fifth requirement would need another registered
        /// property and wrapper like these.
        /// </summary>
        public LotType? LotRequire4
        {
            get { return GetProperty(LotRequire4Property); }
            set { SetProperty(LotRequire4Property, value); }
        }

    }

    /// <summary>
    /// 库区立库配置映射到表 WH_AREA_WCS
    /// </summary>
    internal class StorageAreaWcsConfig : EntityConfig<StorageAreaWcs>
    {
        protected override void ConfigMeta()
        {
            // Maps to WH_AREA_WCS with the same setup as the other entity configs.
            Meta.MapTable("WH_AREA_WCS").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
