/*
 * Defines a root entity for one supply row matched against a plan task detail BOM line: the item,
 * the quantity matched and when, the loss rate, the supply type text and the item extension
 * properties. Each value is registered as a static Property through P<PlanTaskDetailBomSupply> and
 * read or written through GetProperty and SetProperty instead of backing fields. Each reference is
 * a pair, an id property plus an entity property registered against it. ItemName and ItemCode are
 * view properties computed from the referenced Item and have no setters.
 */
namespace CYVIVO.APS.Scheduling.PlanTasks
{
    using System;
    using CYVIVO.Domain;
    using CYVIVO.ObjectModel;

    /// <summary>
    /// 计划明细BOM供给实体类
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("计划明细BOM供给")]
    public class PlanTaskDetailBomSupply : CYVIVO.Domain.Entity<String>
    {
        /// <summary>
        /// 损耗率
        ///	损耗率
        /// </summary>
        [Label("损耗率")]
        public static readonly Property<System.Decimal?> LossRateProperty = P<PlanTaskDetailBomSupply>.Register(e => e.LossRate);

        /// <summary>
        /// 损耗率
        ///		损耗率
        /// </summary>
        public System.Decimal? LossRate
        {
            // LossRate is nullable, so an unset loss rate stays null rather than taking a number.
            get { return GetProperty(LossRateProperty); }
            set { SetProperty(LossRateProperty, value); }
        }

        /// <summary>
        /// 备注
        ///	备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<String> RemarkProperty = P<PlanTaskDetailBomSupply>.Register(e => e.Remark);

        /// <summary>
        /// 备注
        ///		备注
        /// </summary>
        public String Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }


        /// <summary>
        /// 计划明细BOM(外键)ID
        /// </summary>
        public static readonly IRefIdProperty PlanTaskDetailBomIdProperty = P<PlanTaskDetailBomSupply>.RegisterRefId<String>(e => e.PlanTaskDetailBomId, ReferenceType.RootAggregate);

        /// <summary>
        /// 计划明细BOM(外键)ID
        /// </summary>
        public String PlanTaskDetailBomId
        {
            // The id is held as a string, and the reference is registered as
            // ReferenceType.RootAggregate, while the item reference below is Normal.
            get { return (string)this.GetRefId(PlanTaskDetailBomIdProperty); }
            set { this.SetRefId(PlanTaskDetailBomIdProperty, value); }
        }

        /// <summary>
        /// 计划明细BOM(外键)
        /// </summary>
        public static readonly RefEntityProperty<PlanTaskDetailBom> PlanTaskDetailBomProperty = P<PlanTaskDetailBomSupply>.RegisterRef(e => e.PlanTaskDetailBom, PlanTaskDetailBomIdProperty);

        /// <summary>
        /// 计划明细BOM(外键)
        /// </summary>
        public PlanTaskDetailBom PlanTaskDetailBom
        {
            // PlanTaskDetailBomProperty was registered against PlanTaskDetailBomIdProperty, so
            // this entity and PlanTaskDetailBomId describe the same reference.
            get { return this.GetRefEntity(PlanTaskDetailBomProperty); }
            set { this.SetRefEntity(PlanTaskDetailBomProperty, value); }
        }
        /// <summary>
        /// 物料ID
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = P<PlanTaskDetailBomSupply>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);

        /// <summary>
        /// 物料ID
        /// </summary>
        public double ItemId
        {
            // The getter unboxes the stored reference id straight to double, so the value held for
            // ItemIdProperty must be a boxed double; any other type makes the cast throw
            // InvalidCastException.
            get { return (double)GetRefId(ItemIdProperty); }
            set { this.SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<PlanTaskDetailBomSupply>.RegisterRef(e => e.Item, ItemIdProperty);

        /// <summary>
        /// 物料
        /// </summary>
        public CYVIVO.Items.Item Item
        {
            // Item is the entity behind ItemId; ItemName and ItemCode further down read Name and
            // Code through this reference.
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }
        /// <summary>
        /// 匹配数量
        ///	匹配数量
        /// </summary>
        [Label("匹配数量")]
        public static readonly Property<System.Decimal> MatchingQtyProperty = P<PlanTaskDetailBomSupply>.Register(e => e.MatchingQty);

        /// <summary>
        /// 匹配数量
        ///		匹配数量
        /// </summary>
        public System.Decimal MatchingQty
        {
            // MatchingQty is not nullable, unlike LossRate and MatchingDate, so it always holds a
            // decimal value.
            get { return GetProperty(MatchingQtyProperty); }
            set { SetProperty(MatchingQtyProperty, value); }
        }
        /// <summary>
        /// 匹配时间
        ///	匹配时间
        /// </summary>
        [Label("匹配时间")]
        public static readonly Property<System.DateTime?> MatchingDateProperty = P<PlanTaskDetailBomSupply>.Register(e => e.MatchingDate);

        /// <summary>
        /// 匹配时间
        ///		匹配时间
        /// </summary>
        public System.DateTime? MatchingDate
        {
            // MatchingDate is nullable, so a row can exist with no match time recorded.
            get { return GetProperty(MatchingDateProperty); }
            set { SetProperty(MatchingDateProperty, value); }
        }
        /// <summary>
        /// 供给类型字符串
        ///	供给类型字符串
        /// </summary>
        [Label("供给类型")]
        public static readonly Property<String> SupplyTypeStrProperty = P<PlanTaskDetailBomSupply>.Register(e => e.SupplyTypeStr);

        /// <summary>
        /// 供给类型字符串
        ///		供给类型字符串
        /// </summary>
        public String SupplyTypeStr
        {
            // The supply type is kept as free text here, not as an enum value.
            get { return GetProperty(SupplyTypeStrProperty); }
            set { SetProperty(SupplyTypeStrProperty, value); }
        }
        /// <summary>
        /// 扩展属性
        ///	扩展属性
        /// </summary>
        [Label("扩展属性")]
        public static readonly Property<String> ItemExtPropProperty = P<PlanTaskDetailBomSupply>.Register(e => e.ItemExtProp);

        /// <summary>
        /// 扩展属性
        ///		扩展属性
        /// </summary>
        public String ItemExtProp
        {
            // ItemExtProp and ItemExtPropName are separate strings, one for the extension
            // properties and one for their values, set independently of Item.
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }
        /// <summary>
        /// 扩展属性值
        ///	扩展属性值
        /// </summary>
        [Label(" 扩展属性值")]
        public static readonly Property<String> ItemExtPropNameProperty = P<PlanTaskDetailBomSupply>.Register(e => e.ItemExtPropName);

        /// <summary>
        /// 扩展属性值
        ///		扩展属性值
        /// </summary>
        public String ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }
        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<String> ItemNameProperty = P<PlanTaskDetailBomSupply>.RegisterView(e => e.ItemName, p => p.Item.Name);

        /// <summary>
        /// 物料名称
        /// </summary>
        public String ItemName
        {
            // Read-only: the value comes from the view registration p => p.Item.Name, so it is
            // derived from the referenced Item and cannot be assigned here.
            get { return GetProperty(ItemNameProperty); }
        }
        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<String> ItemCodeProperty = P<PlanTaskDetailBomSupply>.RegisterView(e => e.ItemCode, p => p.Item.Code);

        /// <summary>
        /// 物料编码
        /// </summary>
        public String ItemCode
        {
            // Derived the same way from p.Item.Code; changing ItemId is what changes the code
            // shown.
            get { return GetProperty(ItemCodeProperty); }
        }
    }
}
