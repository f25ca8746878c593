/*
 * Holds the filter and option settings that scope a stock count: which warehouses, areas,
 * locations, item categories, items, shippers and project numbers to include, plus flags and cycle
 * values that shape how the count runs. Every value is a registered domain property. A static
 * Property field is created by P<BaseRange>.Register and read and written through GetProperty and
 * SetProperty, so this class declares no backing fields of its own. Label attributes give each
 * property its caption, and MaxLength caps the string columns. The last group holds per-run
 * parameters: date and day windows, a station group and a return-to-stock requirement.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Inventory.Commom;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
    /// 盘点范围基类
    /// </summary>
    [Serializable, RootEntity, Label("盘点范围基类")]
    public class BaseRange : DataEntity
    {
        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库"), MaxLength(2000)]
        public static readonly CYVIVO.Domain.Property<string> WarehousesProperty = P<BaseRange>.Register(e => e.Warehouses);
        /// <summary>
        /// Warehouses as text, capped at 2000 characters. The matching IDs live in WarehousesIds
        /// with a 4000 cap. Nothing in this class keeps the two in step, so code that changes one
        /// should also change the other.
        /// </summary>
        public string Warehouses
        {
            // Reads through the registered descriptor rather than a field, so an unset value is
            // whatever GetProperty yields for this property.
            get { return this.GetProperty(WarehousesProperty); }
            // Writes go through SetProperty with the same descriptor, so any change handling the
            // base entity applies to registered properties also covers this one.
            set { this.SetProperty(WarehousesProperty, value); }
        }

        /// <summary>
        /// 仓库pid
        /// </summary>
        [Label("仓库ID"), MaxLength(4000)]
        public static readonly CYVIVO.Domain.Property<string> WarehousesIdsProperty = P<BaseRange>.Register(e => e.WarehousesIds);
        /// <summary>
        /// IDs paired with Warehouses. The cap is twice that of the text field, 4000 against 2000.
        /// </summary>
        public string WarehousesIds
        {
            get { return this.GetProperty(WarehousesIdsProperty); }
            set { this.SetProperty(WarehousesIdsProperty, value); }
        }


        /// <summary>
        /// 库区
        /// </summary>
        [Label("库区") ,MaxLength(2000)]
        public static readonly CYVIVO.Domain.Property<string> AreasProperty = P<BaseRange>.Register(e => e.Areas);
        /// <summary>
        /// Areas as text, capped at 2000, paired with AreaIds the same way Warehouses is paired
        /// with WarehousesIds.
        /// </summary>
        public string Areas
        {
            get { return this.GetProperty(AreasProperty); }
            set { this.SetProperty(AreasProperty, value); }
        }

        /// <summary>
        /// 库区lId
        /// </summary>
        [Label("库区ID"), MaxLength(4000)]
        public static readonly CYVIVO.Domain.Property<string> AreaIdsProperty = P<BaseRange>.Register(e => e.AreaIds);
        /// <summary>
        /// IDs paired with Areas, capped at 4000. They are not checked against the Areas text.
        /// </summary>
        public string AreaIds
        {
            get { return this.GetProperty(AreaIdsProperty); }
            set { this.SetProperty(AreaIdsProperty, value); }
        }

        /// <summary>
        /// 库位
        /// </summary>
        [Label("库位"), MaxLength(2000)]
        public static readonly CYVIVO.Domain.Property<string> LoacationsProperty = P<BaseRange>.Register(e => e.Loacations);
        /// <summary>
        /// Locations as text under the name Loacations, capped at 2000. Their IDs are in
        /// LocationIds, which is spelled differently, so search for both names when tracing uses.
        /// </summary>
        public string Loacations
        {
            get { return this.GetProperty(LoacationsProperty); }
            set { this.SetProperty(LoacationsProperty, value); }
        }

        /// <summary>
        /// 库位lid
        /// </summary>
        [Label("库位ID"), MaxLength(4000)]
        public static readonly CYVIVO.Domain.Property<string> LocationIdsProperty = P<BaseRange>.Register(e => e.LocationIds);
        /// <summary>
        /// IDs paired with Loacations, capped at 4000.
        /// </summary>
        public string LocationIds
        {
            get { return this.GetProperty(LocationIdsProperty); }
            set { this.SetProperty(LocationIdsProperty, value); }
        }

        /// <summary>
        /// 包含空库位
        /// </summary>
        [Label("包含空库位")]
        public static readonly CYVIVO.Domain.Property<bool> IsContainEmptyLocProperty = P<BaseRange>.Register(e => e.IsContainEmptyLoc);
        /// <summary>
        /// A non-nullable bool, so it has only two states and cannot be left unset the way the
        /// nullable members below can.
        /// </summary>
        public bool IsContainEmptyLoc
        {
            get { return this.GetProperty(IsContainEmptyLocProperty); }
            set { this.SetProperty(IsContainEmptyLocProperty, value); }
        }

        /// <summary>
        /// 物料分类
        /// </summary>
        [Label("物料分类"), MaxLength(2000)]
        public static readonly CYVIVO.Domain.Property<string> ItemCategorysProperty = P<BaseRange>.Register(e => e.ItemCategorys);
        /// <summary>
        /// Item categories as text, capped at 2000. Unlike warehouses, areas and locations, this
        /// filter has no companion ID property.
        /// </summary>
        public string ItemCategorys
        {
            get { return this.GetProperty(ItemCategorysProperty); }
            set { this.SetProperty(ItemCategorysProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码"), MaxLength(2000)]
        public static readonly CYVIVO.Domain.Property<string> ItemsProperty = P<BaseRange>.Register(e => e.Items);
        /// <summary>
        /// Item codes as text, capped at 2000, with no companion ID property.
        /// </summary>
        public string Items
        {
            get { return this.GetProperty(ItemsProperty); }
            set { this.SetProperty(ItemsProperty, value); }
        }

        /// <summary>
        /// 货主
        /// </summary>
        [Label("货主"), MaxLength(2000)]
        public static readonly CYVIVO.Domain.Property<string> ShippersProperty = P<BaseRange>.Register(e => e.Shippers);
        /// <summary>
        /// Shippers as text, capped at 2000, with no companion ID property.
        /// </summary>
        public string Shippers
        {
            get { return this.GetProperty(ShippersProperty); }
            set { this.SetProperty(ShippersProperty, value); }
        }

        /// <summary>
        /// 项目号
        /// </summary>
        [Label("项目号"), MaxLength(2000)]
        public static readonly CYVIVO.Domain.Property<string> ProjectNosProperty = P<BaseRange>.Register(e => e.ProjectNos);
        /// <summary>
        /// Project numbers as text, capped at 2000, with no companion ID property.
        /// </summary>
        public string ProjectNos
        {
            get { return this.GetProperty(ProjectNosProperty); }
            set { this.SetProperty(ProjectNosProperty, value); }
        }

        /// <summary>
        /// 包含零库存
        /// </summary>
        [Label("包含零库存")]
        public static readonly CYVIVO.Domain.Property<bool> IsContainZeroOnhandProperty = P<BaseRange>.Register(e => e.IsContainZeroOnhand);
        /// <summary>
        /// Non-nullable flag, separate from IsContainEmptyLoc. One covers zero on-hand stock and
        /// the other empty locations, and either can be set without the other.
        /// </summary>
        public bool IsContainZeroOnhand
        {
            get { return this.GetProperty(IsContainZeroOnhandProperty); }
            set { this.SetProperty(IsContainZeroOnhandProperty, value); }
        }

        /// <summary>
        /// 随机笔数
        /// </summary>
        [Label("随机笔数")]
        public static readonly CYVIVO.Domain.Property<int?> RandomRecordesProperty = P<BaseRange>.Register(e => e.RandomRecordes);
        /// <summary>
        /// Nullable, so null can be told apart from 0. No range check is made here, and a negative
        /// value would be stored as given.
        /// </summary>
        public int? RandomRecordes
        {
            get { return this.GetProperty(RandomRecordesProperty); }
            set { this.SetProperty(RandomRecordesProperty, value); }
        }

        /// <summary>
        /// 动态库存
        /// </summary>
        [Label("动态库存")]
        public static readonly CYVIVO.Domain.Property<bool> IsDynamicOnhandProperty = P<BaseRange>.Register(e => e.IsDynamicOnhand);
        /// <summary>
        /// Non-nullable flag for dynamic on-hand stock, stored without any cross-check against the
        /// other flags.
        /// </summary>
        public bool IsDynamicOnhand
        {
            get { return this.GetProperty(IsDynamicOnhandProperty); }
            set { this.SetProperty(IsDynamicOnhandProperty, value); }
        }

        /// <summary>
        /// 盲盘
        /// </summary>
        [Label("盲盘")]
        public static readonly CYVIVO.Domain.Property<bool> IsBlindCountProperty = P<BaseRange>.Register(e => e.IsBlindCount);
        /// <summary>
        /// Non-nullable flag for blind counting, independent of the other flags.
        /// </summary>
        public bool IsBlindCount
        {
            get { return this.GetProperty(IsBlindCountProperty); }
            set { this.SetProperty(IsBlindCountProperty, value); }
        }

        /// <summary>
        /// 位置管理序列号强制扫描
        /// </summary>
        [Label("位置管理序列号强制扫描")]
        public static readonly CYVIVO.Domain.Property<bool> IsForceScanProperty = P<BaseRange>.Register(e => e.IsForceScan);
        /// <summary>
        /// This flag and IsConfirmQty below are separate booleans for serial-number handling, and
        /// nothing here stops both from being true.
        /// </summary>
        public bool IsForceScan
        {
            get { return this.GetProperty(IsForceScanProperty); }
            set { this.SetProperty(IsForceScanProperty, value); }
        }

        /// <summary>
        /// 位置管理序列号数量确认
        /// </summary>
        [Label("位置管理序列号数量确认")]
        public static readonly CYVIVO.Domain.Property<bool> IsConfirmQtyProperty = P<BaseRange>.Register(e => e.IsConfirmQty);
        public bool IsConfirmQty
        {
            get { return this.GetProperty(IsConfirmQtyProperty); }
            set { this.SetProperty(IsConfirmQtyProperty, value); }
        }

        /// <summary>
        /// 盘点周期(天)
        /// </summary>
        [Label("盘点周期(天)")]
        public static readonly CYVIVO.Domain.Property<int> StockCountCycleProperty = P<BaseRange>.Register(e => e.StockCountCycle);
        /// <summary>
        /// Cycle length in days. It is a plain int with no bounds check, so 0 or a negative value
        /// is accepted at this layer.
        /// </summary>
        public int StockCountCycle
        {
            get { return this.GetProperty(StockCountCycleProperty); }
            set { this.SetProperty(StockCountCycleProperty, value); }
        }

        /// <summary>
        /// 启动日期(周期开始时间）
        /// </summary>
        [Label("启动日期")]
        public static readonly CYVIVO.Domain.Property<DateTime?> StartDateProperty = P<BaseRange>.Register(e => e.StartDate);
        /// <summary>
        /// Nullable start of the cycle. It is kept apart from StockCountCycle, and nothing in this
        /// class combines the two.
        /// </summary>
        public DateTime? StartDate
        {
            get { return this.GetProperty(StartDateProperty); }
            set { this.SetProperty(StartDateProperty, value); }
        }

        /// <summary>
        /// ABC分类
        /// </summary>
        [Label("ABC分类")]
        public static readonly CYVIVO.Domain.Property<AbcType?> AbcTypeProperty = P<BaseRange>.Register(e => e.AbcType);
        /// <summary>
        /// Nullable enum, so it can be left unset, unlike CountDimension below, which is a
        /// non-nullable enum.
        /// </summary>
        public AbcType? AbcType
        {
            get { return this.GetProperty(AbcTypeProperty); }
            set { this.SetProperty(AbcTypeProperty, value); }
        }

        /// <summary>
        /// 物料消耗类型
        /// </summary>
        [Label("物料消耗类型")]
        public static readonly CYVIVO.Domain.Property<ConsumeMode?> ConsumeModeProperty = P<BaseRange>.Register(e => e.ConsumeMode);
        public ConsumeMode? ConsumeMode
        {
            get { return this.GetProperty(ConsumeModeProperty); }
            set { this.SetProperty(ConsumeModeProperty, value); }
        }

        /// <summary>
        /// 盘点细度
        /// </summary>
        [Label("盘点细度")]
        public static readonly CYVIVO.Domain.Property<CountDimension> CountDimensionProperty = P<BaseRange>.Register(e => e.CountDimension);
        /// <summary>
        /// Non-nullable enum, so every instance carries some CountDimension value.
        /// </summary>
        public CountDimension CountDimension
        {
            get { return this.GetProperty(CountDimensionProperty); }
            set { this.SetProperty(CountDimensionProperty, value); }
        }
        
        #region 盘点临时参数

        /// <summary>
        /// 开始日期（临时）
        /// </summary>
        [Label("开始日期")]
        public static readonly CYVIVO.Domain.Property<DateTime?> BeginDateProperty = P<BaseRange>.Register(e => e.BeginDate);
        /// <summary>
        /// Nullable begin of a per-run date window. No check here requires it to be on or before
        /// EndDate.
        /// </summary>
        public DateTime? BeginDate
        {
            get { return this.GetProperty(BeginDateProperty); }
            set { this.SetProperty(BeginDateProperty, value); }
        }

        /// <summary>
        /// 结束日期（临时）
        /// </summary>
        [Label("结束日期")]
        public static readonly CYVIVO.Domain.Property<DateTime?> EndDateProperty = P<BaseRange>.Register(e => e.EndDate);
        public DateTime? EndDate
        {
            get { return this.GetProperty(EndDateProperty); }
            set { this.SetProperty(EndDateProperty, value); }
        }

        /// <summary>
        /// 动账日期起始天数
        /// </summary>
        [Label("动账日期起始天数")]
        public static readonly CYVIVO.Domain.Property<int?> StartDayProperty = P<BaseRange>.Register(e => e.StartDay);
        /// <summary>
        /// Nullable day counts for the posting-date window. StartDay and EndDay are stored
        /// independently, and no ordering between them is enforced.
        /// </summary>
        public int? StartDay
        {
            get { return this.GetProperty(StartDayProperty); }
            set { this.SetProperty(StartDayProperty, value); }
        }

        /// <summary>
        /// 动账日期结束天数
        /// </summary>
        [Label("动账日期结束天数")]
        public static readonly CYVIVO.Domain.Property<int?> EndDayProperty = P<BaseRange>.Register(e => e.EndDay);
        public int? EndDay
        {
            get { return this.GetProperty(EndDayProperty); }
            set { this.SetProperty(EndDayProperty, value); }
        }

        /// <summary>
        /// 动账时间-起始时间
        /// </summary>
        [Label("动账时间-起始时间")]
        public static readonly CYVIVO.Domain.Property<DateTime?> StartDateTimeProperty = P<BaseRange>.Register(e => e.StartDateTime);
        /// <summary>
        /// Nullable start time for the posting-time window. It is held separately from StartDay and
        /// EndDay, and this class does not reconcile the two forms.
        /// </summary>
        public DateTime? StartDateTime
        {
            get { return this.GetProperty(StartDateTimeProperty); }
            set { this.SetProperty(StartDateTimeProperty, value); }
        }

        /// <summary>
        /// 动账时间-结束时间
        /// </summary>
        [Label("动账时间-结束时间")]
        public static readonly CYVIVO.Domain.Property<DateTime?> EndDateTimeProperty = P<BaseRange>.Register(e => e.EndDateTime);
        public DateTime? EndDateTime
        {
            get { return this.GetProperty(EndDateTimeProperty); }
            set { this.SetProperty(EndDateTimeProperty, value); }
        }

        /// <summary>
        /// 盘点站台组
        /// </summary>
        [Label("盘点站台组")]
        public static readonly CYVIVO.Domain.Property<string> StationGroupProperty = P<BaseRange>.Register(e => e.StationGroup);
        /// <summary>
        /// The only string here without a MaxLength attribute, so no length cap is declared for it.
        /// </summary>
        public string StationGroup
        {
            get { return this.GetProperty(StationGroupProperty); }
            set { this.SetProperty(StationGroupProperty, value); }
        }

        /// <summary>
        /// 回库要求
        /// </summary>
        [Label("回库要求")]
        public static readonly CYVIVO.Domain.Property<BackLibraryClaim?> BackLibraryClaimProperty = P<BaseRange>.Register(e => e.BackLibraryClaim);
        /// <summary>
        /// Nullable enum for the return-to-stock requirement, which may be left unset.
        /// </summary>
        public BackLibraryClaim? BackLibraryClaim
        {
            get { return this.GetProperty(BackLibraryClaimProperty); }
            set { this.SetProperty(BackLibraryClaimProperty, value); }
        }

        #endregion
    }
}
