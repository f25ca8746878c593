/*
 * Stores the daily schedule for one stock count rule: the daily create time, whether and when
 * counts close each day, a calendar scheme, and how closed counts are handled. Each setting is its
 * own root entity in INV_COUNT_RULE_RUNSETTING and points back to its rule only by
 * StockCountRuleId. StockCountRuleRunSettingDetailProperty attaches a setting to StockCountRule as
 * an extension property that is kept out of the rule's table, so a setting can travel with the
 * rule in memory while being saved through its own repository call. CloseTimeExt is likewise
 * excluded from the table.
 */
using System;
using CYVIVO.Warehouses;
using CYVIVO.Items;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.CalendarSchemes;
using CYVIVO.ManagedProperty;
using Newtonsoft.Json;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
    /// 运行设置
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("运行设置")]
    public class StockCountRuleRunSetting : DataEntity
    {
        #region 属性


        /// <summary>
        /// 每天创建时间
        /// </summary>
        public DateTime? EveryDayCreateTime
        {
            get { return this.GetProperty(EveryDayCreateTimeProperty); }
            set { this.SetProperty(EveryDayCreateTimeProperty, value); }
        }
        [Label("每天创建时间")]
        public static readonly Property<DateTime?> EveryDayCreateTimeProperty = P<StockCountRuleRunSetting>.Register(e => e.EveryDayCreateTime);
        /// <summary>
        /// 是否启用每天关闭时间
        /// </summary>
        public bool IsEnableCloseTime
        {
            // When true, StockCountRuleSubmitted refuses to save a changed setting whose
            // EveryDayCloseTime has no value; when false, the close time may stay null.
            get { return this.GetProperty(IsEnableCloseTimeProperty); }
            set { this.SetProperty(IsEnableCloseTimeProperty, value); }
        }
        [Label("是否启用每天关闭时间")]
        public static readonly Property<bool> IsEnableCloseTimeProperty = P<StockCountRuleRunSetting>.Register(e => e.IsEnableCloseTime);
        /// <summary>
        /// 每天关闭时间
        /// </summary>
        public DateTime? EveryDayCloseTime
        {
            get { return this.GetProperty(EveryDayCloseTimeProperty); }
            set { this.SetProperty(EveryDayCloseTimeProperty, value); }
        }
        [Label("每天关闭时间")]
        public static readonly Property<DateTime?> EveryDayCloseTimeProperty = P<StockCountRuleRunSetting>.Register(e => e.EveryDayCloseTime);




        /// <summary>
        /// 日历方案
        /// </summary>
        public double? CalendarSchemeId
        {
            get
            {
                // The calendar scheme is optional, so the id goes through the nullable-id
                // accessors and may be null.
                return (double?)this.GetRefNullableId(CalendarSchemeIdProperty);
            }
            set
            {
                this.SetRefNullableId(CalendarSchemeIdProperty, value);
            }
        }
        [Label("日历方案")]
        public static readonly IRefIdProperty CalendarSchemeIdProperty = P<StockCountRuleRunSetting>.RegisterRefId(e => e.CalendarSchemeId, ReferenceType.Normal);

        /// <summary>
        /// Resolved from CalendarSchemeIdProperty; the CalendarSchemeEnable view below reads
        /// IsEnable through this reference.
        /// </summary>
        public CalendarScheme CalendarScheme
        {
            get { return this.GetRefEntity(CalendarSchemeProperty); }
            set { this.SetRefEntity(CalendarSchemeProperty, value); }
        }
        public static readonly RefEntityProperty<CalendarScheme> CalendarSchemeProperty = P<StockCountRuleRunSetting>.RegisterRef(e => e.CalendarScheme, CalendarSchemeIdProperty);



        /// <summary>
        /// 关闭的盘点单处置
        /// </summary>
        public CloseStockCountHandle? CloseStockCountHandle
        {
            // Nullable here, but default settings created by StockCountRuleSubmitted are given
            // Accumulation.
            get { return this.GetProperty(CloseStockCountHandleProperty); }
            set { this.SetProperty(CloseStockCountHandleProperty, value); }
        }
        [Label("关闭的盘点单处置")]
        public static readonly Property<CloseStockCountHandle?> CloseStockCountHandleProperty = P<StockCountRuleRunSetting>.Register(e => e.CloseStockCountHandle);
        /// <summary>
        /// 盘点规则,值为IID，非空
        /// </summary>
        public double StockCountRuleId
        {
            // Non-nullable, so the getter casts directly to double; StockCountRuleSubmitted writes
            // the rule's Id into it before every save of a changed setting.
            get
            {
                return (double)this.GetRefId(StockCountRuleIdProperty);
            }
            set
            {
                this.SetRefId(StockCountRuleIdProperty, value);
            }
        }

        /// <summary>
        /// Registered as a Normal reference rather than Parent, so the setting is linked to its
        /// rule by id only and is saved on its own.
        /// </summary>
        public static readonly IRefIdProperty StockCountRuleIdProperty =
            P<StockCountRuleRunSetting>.RegisterRefId(e => e.StockCountRuleId, ReferenceType.Normal);

        /// <summary>
        /// 盘点规则,属性类型为：实体类型 :： CYVIVO.WMS.INV.Count.StockCountRule ，属性值为运行时根据ID投影生成。
        /// </summary>
        public StockCountRule StockCountRule
        {
            get
            {
                return this.GetRefEntity(StockCountRuleProperty);
            }
            set
            {
                this.SetRefEntity(StockCountRuleProperty, value);
            }
        }

        public static readonly RefEntityProperty<StockCountRule> StockCountRuleProperty =
            P<StockCountRuleRunSetting>.RegisterRef(e => e.StockCountRule, StockCountRuleIdProperty);

        /// <summary>
        /// 启用每天关闭时间属性
        /// </summary>
        public string CloseTimeExt
        {
            // Has no database column (see the config below), so its value lives only on the loaded
            // object.
            get { return this.GetProperty(CloseTimeExtProperty); }
            set { this.SetProperty(CloseTimeExtProperty, value); }
        }
        /// <summary>
        /// 属性名
        /// </summary>
        public bool CalendarSchemeEnable
        {
            // Read-only view of CalendarScheme.IsEnable; it has no setter and follows whatever
            // scheme CalendarSchemeId points to.
            get { return this.GetProperty(CalendarSchemeEnableProperty); }
        }
        [Label("属性名")]
        public static readonly Property<bool> CalendarSchemeEnableProperty = P<StockCountRuleRunSetting>.RegisterView(e => e.CalendarSchemeEnable, p => p.CalendarScheme.IsEnable);
        [Label("启用每天关闭时间")]
        public static readonly Property<string> CloseTimeExtProperty = P<StockCountRuleRunSetting>.Register(e => e.CloseTimeExt);
        #endregion
    }
    internal class StockCountRuleRunSettingConfig : EntityConfig<StockCountRuleRunSetting>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("INV_COUNT_RULE_RUNSETTING").MapAllProperties();

            // MapAllProperties would otherwise give CloseTimeExt a column; this call keeps it
            // unmapped.
            Meta.Property(StockCountRuleRunSetting.CloseTimeExtProperty).DontMapColumn();

            Meta.EnablePhantoms();
        }
    }
    [CompiledPropertyDeclarer]
    public class StockCountRuleRunSettingDetailProperty
    {
        /// <summary>
        /// RegisterExtension adds a property named StockCountRuleRunSetting to StockCountRule,
        /// declared by this class instead of by the rule type.
        /// </summary>
        public static readonly Property<StockCountRuleRunSetting> StockCountRuleRunSettingProperty =
                      P<StockCountRule>.RegisterExtension<StockCountRuleRunSetting>("StockCountRuleRunSetting", typeof(StockCountRuleRunSettingDetailProperty));

        /// <summary>
        /// The rule is cast to ManagedPropertyObject so the extension property can be read without
        /// a member on StockCountRule; the setter below works the same way.
        /// </summary>
        public static StockCountRuleRunSetting GetStockCountRuleRunSetting(StockCountRule me)
        {
            return ((ManagedPropertyObject)me).GetProperty(StockCountRuleRunSettingProperty);
        }

        public static void SetStockCountRuleRunSetting(StockCountRule me, StockCountRuleRunSetting value)
        {
            ((ManagedPropertyObject)me).SetProperty(StockCountRuleRunSettingProperty, value);
        }

        internal class StockCountRuleRunSettingDetailPropertyConfig : EntityConfig<StockCountRule>
        {
            protected override void ConfigMeta()
            {
                // Keeps the extension out of the rule's table; the setting itself is stored
                // through its own Save.
                Meta.Property(StockCountRuleRunSettingProperty).DontMapColumn();
            }
        }
    }
}
