/*
 * Defines the color recipe record as a root data entity covering production note, shift, machine
 * and equipment, batch and standard recipe data, weights, bin, item and quantities. Every value is
 * a managed property: a static field registered through P<ColorRecipeRecord>.Register names the
 * slot, and the instance accessor reads or writes that slot with GetProperty/SetProperty.
 * ColorRecipeRecordConfig maps all these properties onto the VIEW_COLOR_RECIPE_REC view.
 * ConditionQueryType names ColorRecipeRecordCriteria as the query type, and its Fetch goes through
 * ColorRecipeRecordController.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System.Xml.Serialization;
using CYVIVO.Resources.ShiftTypes;
using CYVIVO.Items;

namespace CYVIVO.MES.ColorRecipeRecords
{
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(ColorRecipeRecordCriteria))]
    [Label("颜色配方档案")]
    public partial class ColorRecipeRecord : DataEntity
    {
        #region 生产通知单号		
        /// <summary>
        /// 生产通知单号	
        /// </summary>
        [Label("生产通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty
             = P<ColorRecipeRecord>.Register(e => e.ProductionNoteNo);

        /// <summary>
        /// 生产通知单号
        /// </summary>
        public string ProductionNoteNo
        {
            // Read and written through the managed property store under ProductionNoteNoProperty.
            // The criteria class registers a string property with the same name and label.
            get { return GetProperty(ProductionNoteNoProperty); }
            set { SetProperty(ProductionNoteNoProperty, value); }
        }
        #endregion
		
        #region 班次Id		
        /// <summary>
        /// 班次Id	
        /// </summary>
        [Label("班次")]
        public static readonly IRefIdProperty ShiftIdProperty
             = P<ColorRecipeRecord>.RegisterRefId(e => e.ShiftId, ReferenceType.Association);
		
        /// <summary>
        /// 班次
        /// </summary>
        public static readonly RefEntityProperty<Shift> ShiftProperty
             = P<ColorRecipeRecord>.RegisterRef(e => e.Shift, ShiftIdProperty);
		
        /// <summary>
        /// 班次Id
        /// </summary>
        public double ShiftId
        {
            // Non-nullable here, unlike the criteria's double? ShiftId. The result of GetRefId is
            // cast straight to double, and SetRefId stores the given id in the reference
            // registered as an association.
            get { return (double)GetRefId(ShiftIdProperty); }
            set { SetRefId(ShiftIdProperty, value); }
        }

        /// <summary>
        /// 班次
        /// </summary>
        /// <remarks>
        /// 引用实体
        /// </remarks>
        public Shift Shift
        {
            // Resolves the Shift entity through ShiftProperty. RegisterRef bound that property to
            // ShiftIdProperty, so this entity and ShiftId describe the same reference.
            get { return this.GetRefEntity(ShiftProperty); }
            set { this.SetRefEntity(ShiftProperty, value); }
        }
        #endregion
		
        #region 颜色检测值		
        /// <summary>
        /// 颜色检测值	
        /// </summary>
        [Label("颜色检测值")]
        public static readonly Property<string> CheckValueProperty
             = P<ColorRecipeRecord>.Register(e => e.CheckValue);

        /// <summary>
        /// 颜色检测值
        /// </summary>
        public string CheckValue
        {
            // The color check value is kept as a string, so this accessor enforces no numeric
            // range or format. Whatever text is set is what gets stored.
            get { return GetProperty(CheckValueProperty); }
            set { SetProperty(CheckValueProperty, value); }
        }
        #endregion
		
        #region 颜色判定描述		
        /// <summary>
        /// 颜色判定描述	
        /// </summary>
        [Label("颜色判定描述")]
        public static readonly Property<string> JudgmentDescProperty
             = P<ColorRecipeRecord>.Register(e => e.JudgmentDesc);

        /// <summary>
        /// 颜色判定描述
        /// </summary>
        public string JudgmentDesc
        {
            // A plain string slot. Nothing in this class derives it from CheckValue, so the two
            // values are set independently.
            get { return GetProperty(JudgmentDescProperty); }
            set { SetProperty(JudgmentDescProperty, value); }
        }
        #endregion
		
        #region 检测时间		
        /// <summary>
        /// 检测时间	
        /// </summary>
        [Label("检测时间")]
        public static readonly Property<string> CheckTimeProperty
             = P<ColorRecipeRecord>.Register(e => e.CheckTime);

        /// <summary>
        /// 检测时间
        /// </summary>
        public string CheckTime
        {
            // Check time is typed as string, not DateTime, so any sorting or comparison on it is
            // textual. Under ordinal comparison "9:30" orders after "10:30" because '9' is greater
            // than '1'.
            get { return GetProperty(CheckTimeProperty); }
            set { SetProperty(CheckTimeProperty, value); }
        }
        #endregion
		
        #region 机台号		
        /// <summary>
        /// 机台号	
        /// </summary>
        [Label("机台号")]
        public static readonly Property<string> MachineNoProperty
             = P<ColorRecipeRecord>.Register(e => e.MachineNo);

        /// <summary>
        /// 机台号
        /// </summary>
        public string MachineNo
        {
            // Machine number string. ColorRecipeRecordCriteria also registers it as a filter, with
            // the same name and label.
            get { return GetProperty(MachineNoProperty); }
            set { SetProperty(MachineNoProperty, value); }
        }
        #endregion
		
        #region 子设备编码		
        /// <summary>
        /// 子设备编码	
        /// </summary>
        [Label("子设备编码")]
        public static readonly Property<string> ChildEquipCodeProperty
             = P<ColorRecipeRecord>.Register(e => e.ChildEquipCode);

        /// <summary>
        /// 子设备编码
        /// </summary>
        public string ChildEquipCode
        {
            // On the entity the label is 子设备编码, while the criteria property of the same name
            // carries the label 设备编码, so the two show different captions for this value.
            get { return GetProperty(ChildEquipCodeProperty); }
            set { SetProperty(ChildEquipCodeProperty, value); }
        }
        #endregion
		
        #region 设备名称		
        /// <summary>
        /// 设备名称	
        /// </summary>
        [Label("设备名称")]
        public static readonly Property<string> ChildEquipNameProperty
             = P<ColorRecipeRecord>.Register(e => e.ChildEquipName);

        /// <summary>
        /// 设备名称
        /// </summary>
        public string ChildEquipName
        {
            // Stored independently of ChildEquipCode. Setting one never changes the other, because
            // each accessor touches only its own registered property.
            get { return GetProperty(ChildEquipNameProperty); }
            set { SetProperty(ChildEquipNameProperty, value); }
        }
        #endregion
		
        #region 批次配方版本		
        /// <summary>
        /// 批次配方版本	
        /// </summary>
        [Label("批次配方版本")]
        public static readonly Property<string> BatchRecipeVersionProperty
             = P<ColorRecipeRecord>.Register(e => e.BatchRecipeVersion);

        /// <summary>
        /// 批次配方版本
        /// </summary>
        public string BatchRecipeVersion
        {
            // Batch recipe version is a string, so versions compare as text: under ordinal
            // comparison "10" sorts before "9".
            get { return GetProperty(BatchRecipeVersionProperty); }
            set { SetProperty(BatchRecipeVersionProperty, value); }
        }
        #endregion
		
        #region 标准配方编码		
        /// <summary>
        /// 标准配方编码	
        /// </summary>
        [Label("标准配方编码")]
        public static readonly Property<string> StandardRecipeCodeProperty
             = P<ColorRecipeRecord>.Register(e => e.StandardRecipeCode);

        /// <summary>
        /// 标准配方编码
        /// </summary>
        public string StandardRecipeCode
        {
            // The last property here that ColorRecipeRecordCriteria also declares under the same
            // name and label.
            get { return GetProperty(StandardRecipeCodeProperty); }
            set { SetProperty(StandardRecipeCodeProperty, value); }
        }
        #endregion
		
        #region 配方名称		
        /// <summary>
        /// 配方名称	
        /// </summary>
        [Label("配方名称")]
        public static readonly Property<string> StandardRecipeNameProperty
             = P<ColorRecipeRecord>.Register(e => e.StandardRecipeName);

        /// <summary>
        /// 配方名称
        /// </summary>
        public string StandardRecipeName
        {
            // Recipe name held as a string alongside StandardRecipeCode. This class does no lookup
            // between the two.
            get { return GetProperty(StandardRecipeNameProperty); }
            set { SetProperty(StandardRecipeNameProperty, value); }
        }
        #endregion
		
        #region 年份		
        /// <summary>
        /// 年份	
        /// </summary>
        [Label("年份")]
        public static readonly Property<int> YearProperty
             = P<ColorRecipeRecord>.Register(e => e.Year);

        /// <summary>
        /// 年份
        /// </summary>
        public int Year
        {
            // Year is an int rather than a string, so it supports numeric comparison and
            // arithmetic; for example, Year - 1 gives the previous year number.
            get { return GetProperty(YearProperty); }
            set { SetProperty(YearProperty, value); }
        }
        #endregion
		
        #region 标准配方版本		
        /// <summary>
        /// 标准配方版本	
        /// </summary>
        [Label("标准配方版本")]
        public static readonly Property<string> StandardRecipeVersionProperty
             = P<ColorRecipeRecord>.Register(e => e.StandardRecipeVersion);

        /// <summary>
        /// 标准配方版本
        /// </summary>
        public string StandardRecipeVersion
        {
            // Standard recipe version is a separate string beside BatchRecipeVersion. Nothing here
            // checks that the two agree.
            get { return GetProperty(StandardRecipeVersionProperty); }
            set { SetProperty(StandardRecipeVersionProperty, value); }
        }
        #endregion
		
        #region 批重单位		
        /// <summary>
        /// 批重单位	
        /// </summary>
        [Label("批重单位")]
        public static readonly Property<string> BatchUnitProperty
             = P<ColorRecipeRecord>.Register(e => e.BatchUnit);

        /// <summary>
        /// 批重单位
        /// </summary>
        public string BatchUnit
        {
            // Holds the unit text for the batch weights below, because the decimals StandardWeigh
            // and ActualWeigh carry no unit of their own.
            get { return GetProperty(BatchUnitProperty); }
            set { SetProperty(BatchUnitProperty, value); }
        }
        #endregion
		
        #region 标准批重		
        /// <summary>
        /// 标准批重	
        /// </summary>
        [Label("标准批重")]
        public static readonly Property<decimal> StandardWeighProperty
             = P<ColorRecipeRecord>.Register(e => e.StandardWeigh);

        /// <summary>
        /// 标准批重
        /// </summary>
        public decimal StandardWeigh
        {
            // Decimal keeps base-10 values exact, so a weight of 0.1 added to 0.2 gives exactly
            // 0.3, which a double would not.
            get { return GetProperty(StandardWeighProperty); }
            set { SetProperty(StandardWeighProperty, value); }
        }
        #endregion
		
        #region 实际批重		
        /// <summary>
        /// 实际批重	
        /// </summary>
        [Label("实际批重")]
        public static readonly Property<decimal> ActualWeighProperty
             = P<ColorRecipeRecord>.Register(e => e.ActualWeigh);

        /// <summary>
        /// 实际批重
        /// </summary>
        public decimal ActualWeigh
        {
            // The actual batch weight is also decimal, so it can be subtracted from StandardWeigh
            // without binary rounding: 25.50 - 25.00 gives exactly 0.50.
            get { return GetProperty(ActualWeighProperty); }
            set { SetProperty(ActualWeighProperty, value); }
        }
        #endregion
		
        #region 设备型号		
        /// <summary>
        /// 设备型号	
        /// </summary>
        [Label("设备型号")]
        public static readonly Property<string> EquipModelNameProperty
             = P<ColorRecipeRecord>.Register(e => e.EquipModelName);

        /// <summary>
        /// 设备型号
        /// </summary>
        public string EquipModelName
        {
            // Equipment model name as free text. No logic in this class ties it to the
            // ChildEquipCode or ChildEquipName values.
            get { return GetProperty(EquipModelNameProperty); }
            set { SetProperty(EquipModelNameProperty, value); }
        }
        #endregion
		
        #region 产品系列		
        /// <summary>
        /// 产品系列	
        /// </summary>
        [Label("产品系列")]
        public static readonly Property<string> ProductRangeProperty
             = P<ColorRecipeRecord>.Register(e => e.ProductRange);

        /// <summary>
        /// 产品系列
        /// </summary>
        public string ProductRange
        {
            // Product range string. Like ProductCategory, it is a descriptive column mapped from
            // the view by MapAllProperties.
            get { return GetProperty(ProductRangeProperty); }
            set { SetProperty(ProductRangeProperty, value); }
        }
        #endregion
		
        #region 产品类别		
        /// <summary>
        /// 产品类别	
        /// </summary>
        [Label("产品类别")]
        public static readonly Property<string> ProductCategoryProperty
             = P<ColorRecipeRecord>.Register(e => e.ProductCategory);

        /// <summary>
        /// 产品类别
        /// </summary>
        public string ProductCategory
        {
            // Product category string, stored and returned unchanged through its managed property.
            get { return GetProperty(ProductCategoryProperty); }
            set { SetProperty(ProductCategoryProperty, value); }
        }
        #endregion
		
        #region 标准配方颜色		
        /// <summary>
        /// 标准配方颜色	
        /// </summary>
        [Label("标准配方颜色")]
        public static readonly Property<string> StandardRecipeColorProperty
             = P<ColorRecipeRecord>.Register(e => e.StandardRecipeColor);

        /// <summary>
        /// 标准配方颜色
        /// </summary>
        public string StandardRecipeColor
        {
            // Standard recipe color as text, kept separate from CheckValue. Any comparison between
            // the recipe color and the checked value happens outside this class.
            get { return GetProperty(StandardRecipeColorProperty); }
            set { SetProperty(StandardRecipeColorProperty, value); }
        }
        #endregion
		
        #region 料仓编码		
        /// <summary>
        /// 料仓编码	
        /// </summary>
        [Label("料仓编码")]
        public static readonly Property<string> WarehousCodeProperty
             = P<ColorRecipeRecord>.Register(e => e.WarehousCode);

        /// <summary>
        /// 料仓编码
        /// </summary>
        public string WarehousCode
        {
            // Bin code string, mapped like every other property here through MapAllProperties in
            // ColorRecipeRecordConfig.
            get { return GetProperty(WarehousCodeProperty); }
            set { SetProperty(WarehousCodeProperty, value); }
        }
        #endregion
		
        #region 物料编码		
        /// <summary>
        /// 物料编码	
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty
             = P<ColorRecipeRecord>.Register(e => e.ItemCode);

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            // Item code string. The item fields that follow (name, type, rate, unit, quantity) are
            // flat values on this entity, not a reference to an item entity.
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }
        #endregion
		
        #region 物料名称		
        /// <summary>
        /// 物料名称	
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty
             = P<ColorRecipeRecord>.Register(e => e.ItemName);

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            // Item name is stored as its own string, so it is not refreshed when ItemCode changes.
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }
        #endregion
		
        #region 物料类别		
        /// <summary>
        /// 物料类别	
        /// </summary>
        [Label("物料类别")]
        public static readonly Property<ItemType> ItemTypeProperty
             = P<ColorRecipeRecord>.Register(e => e.ItemType);

        /// <summary>
        /// 物料类别
        /// </summary>
        public ItemType ItemType
        {
            // Typed as ItemType from CYVIVO.Items rather than as a string, so values come back in
            // that type and need no parsing.
            get { return GetProperty(ItemTypeProperty); }
            set { SetProperty(ItemTypeProperty, value); }
        }
        #endregion
		
        #region 比例		
        /// <summary>
        /// 比例	
        /// </summary>
        [Label("比例")]
        public static readonly Property<decimal> RateProperty
             = P<ColorRecipeRecord>.Register(e => e.Rate);

        /// <summary>
        /// 比例
        /// </summary>
        public decimal Rate
        {
            // Rate is decimal, which keeps fractional proportions exact; for example, 0.125 is
            // stored without rounding.
            get { return GetProperty(RateProperty); }
            set { SetProperty(RateProperty, value); }
        }
        #endregion
		
        #region 单位		
        /// <summary>
        /// 单位	
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> UnitNameProperty
             = P<ColorRecipeRecord>.Register(e => e.UnitName);

        /// <summary>
        /// 单位
        /// </summary>
        public string UnitName
        {
            // Unit name as text. Changing it applies no conversion to Rate or ActualQuantity,
            // since each accessor only reads or writes its own property.
            get { return GetProperty(UnitNameProperty); }
            set { SetProperty(UnitNameProperty, value); }
        }
        #endregion
		
        #region 实际数量		
        /// <summary>
        /// 实际数量	
        /// </summary>
        [Label("实际数量")]
        public static readonly Property<decimal> ActualQuantityProperty
             = P<ColorRecipeRecord>.Register(e => e.ActualQuantity);

        /// <summary>
        /// 实际数量
        /// </summary>
        public decimal ActualQuantity
        {
            // Actual quantity as decimal. Like the weights, it keeps exact base-10 amounts, so
            // three lots of 0.1 sum to exactly 0.3.
            get { return GetProperty(ActualQuantityProperty); }
            set { SetProperty(ActualQuantityProperty, value); }
        }
        #endregion
		
    }
}
