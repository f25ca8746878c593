/*
 * Defines a named target-warning setting that owns a list of detail rows, and the detail row
 * itself. Each detail points back to its setting as parent and stores a comparison kind, an
 * optional lower and upper bound, and the colour to show. Both config classes map their entity to
 * a table with every registered property, so a property registered here also becomes a column.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WorkBenchCommon.Workbench.TargetWarn
{
    /// <summary>
    /// 目标预警设置：按名称取，明细按顺序比较取颜色
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("目标预警设置")]
    [DisplayMember("Name")]
    public class TargetWarnSetting : DataEntity
    {
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<TargetWarnSetting>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// Child rows are fetched through GetLazyList, and the property has no setter, so rows are
        /// added or removed through the returned list.
        /// </summary>
        [Label("预警明细")]
        public static readonly ListProperty<EntityList<TargetWarnDetail>> TargetWarnDetailListProperty = P<TargetWarnSetting>.RegisterList(e => e.TargetWarnDetailList);
        public EntityList<TargetWarnDetail> TargetWarnDetailList
        {
            get { return GetLazyList(TargetWarnDetailListProperty); }
        }
    }

    /// <summary>
    /// 目标预警明细
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("目标预警明细")]
    public class TargetWarnDetail : DataEntity
    {
        /// <summary>
        /// Registered as a Parent reference, so each detail belongs to its setting's aggregate
        /// rather than being a free-standing link.
        /// </summary>
        [Label("预警设置")]
        public static readonly IRefIdProperty TargetWarnSettingIdProperty = P<TargetWarnDetail>.RegisterRefId(e => e.TargetWarnSettingId, ReferenceType.Parent);
        public double TargetWarnSettingId
        {
            // The stored reference id is cast to double, the key type these entities use.
            get { return (double)GetRefId(TargetWarnSettingIdProperty); }
            set { SetRefId(TargetWarnSettingIdProperty, value); }
        }
        public static readonly RefEntityProperty<TargetWarnSetting> TargetWarnSettingProperty = P<TargetWarnDetail>.RegisterRef(e => e.TargetWarnSetting, TargetWarnSettingIdProperty);
        public TargetWarnSetting TargetWarnSetting
        {
            get { return GetRefEntity(TargetWarnSettingProperty); }
            set { SetRefEntity(TargetWarnSettingProperty, value); }
        }

        /// <summary>
        /// Stored as a TargetOpetators value from 0 to 2.
        /// </summary>
        [Label("比较方式")]
        public static readonly Property<TargetOpetators> TargetOpetatorsProperty = P<TargetWarnDetail>.Register(e => e.TargetOpetators);
        public TargetOpetators TargetOpetators
        {
            get { return GetProperty(TargetOpetatorsProperty); }
            set { SetProperty(TargetOpetatorsProperty, value); }
        }

        /// <summary>
        /// Nullable, so a detail can leave either bound empty.
        /// </summary>
        [Label("下限值")]
        public static readonly Property<decimal?> MinValueProperty = P<TargetWarnDetail>.Register(e => e.MinValue);
        public decimal? MinValue
        {
            get { return GetProperty(MinValueProperty); }
            set { SetProperty(MinValueProperty, value); }
        }

        [Label("上限值")]
        public static readonly Property<decimal?> MaxValueProperty = P<TargetWarnDetail>.Register(e => e.MaxValue);
        public decimal? MaxValue
        {
            get { return GetProperty(MaxValueProperty); }
            set { SetProperty(MaxValueProperty, value); }
        }

        [Label("颜色")]
        public static readonly Property<TargetColor> TargetColorProperty = P<TargetWarnDetail>.Register(e => e.TargetColor);
        public TargetColor TargetColor
        {
            get { return GetProperty(TargetColorProperty); }
            set { SetProperty(TargetColorProperty, value); }
        }
    }

    /// <summary>
    /// Maps to the default table name, unlike configs that pass a table name explicitly.
    /// </summary>
    internal class TargetWarnSettingConfig : EntityConfig<TargetWarnSetting>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }

    internal class TargetWarnDetailConfig : EntityConfig<TargetWarnDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}
