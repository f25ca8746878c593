/*
 * Defines the monitor item root entity and a config class that maps it to the SPC_MONITOR_ITEM
 * table. The entity holds a code, two names, optional upper and lower specification limits, a
 * remark and a data type. Their values live in the entity's property store, not in fields. Each
 * public property reads and writes through its static registered Property. This means the
 * validation attributes on that static field, such as Required, NotDuplicate and MaxLength, are
 * the ones that apply to the value.
 */
using System;
using CYVIVO.ComponentModel;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;



namespace CYVIVO.SPC.MonitorItems
{
    /// <summary>
    /// 监控项目
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(MonitorItemCriteria))]
    [Label("监控项目")]
    [DisplayMember("MonitorItemName")]
    public class MonitorItem : DataEntity
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        [Required]
        [NotDuplicate]
        [MaxLength(25)]
        public static readonly Property<string> CodeProperty = P<MonitorItem>.Register(e => e.Code);
        /// <summary>
        /// 编码
        /// </summary>
        public string Code
        {
            // Both accessors go through the registered CodeProperty, so the NotDuplicate and
            // 25-character rules declared on it govern this value, not anything in the accessor
            // itself.
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        [Required]
        [MaxLength(25)]
        public static readonly Property<string> NameProperty = P<MonitorItem>.Register(e => e.Name);
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 监控项目
        /// </summary>
        [Label("监控项目")]
        [Required]
        [MaxLength(25)]
        public static readonly Property<string> MonitorItemNameProperty = P<MonitorItem>.Register(e => e.MonitorItemName);
        /// <summary>
        /// 监控项目
        /// </summary>
        public string MonitorItemName
        {
            get { return GetProperty(MonitorItemNameProperty); }
            set { SetProperty(MonitorItemNameProperty, value); }
        }

        /// <summary>
        /// 规格上限
        /// </summary>
        [Label("规格上限")]
        public static readonly Property<decimal?> LimitMaxProperty = P<MonitorItem>.Register(e => e.LimitMax);
        /// <summary>
        /// 规格上限
        /// </summary>
        public decimal? LimitMax
        {
            // Null means no upper limit has been entered; the type is a nullable decimal so that
            // an absent limit is distinct from zero.
            get { return GetProperty(LimitMaxProperty); }
            set { SetProperty(LimitMaxProperty, value); }
        }

        /// <summary>
        /// 规格下限
        /// </summary>
        [Label("规格下限")]
        public static readonly Property<decimal?> LimitLowProperty = P<MonitorItem>.Register(e => e.LimitLow);
        /// <summary>
        /// 规格下限
        /// </summary>
        public decimal? LimitLow
        {
            // Null means no lower limit has been entered, kept separate from a limit of zero in
            // the same way as LimitMax.
            get { return GetProperty(LimitLowProperty); }
            set { SetProperty(LimitLowProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        [MaxLength(2000)]
        public static readonly Property<string> RemarkProperty = P<MonitorItem>.Register(e => e.Remark);
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 数据类型
        /// </summary>
        [Label("数据类型")]
        [Required]
        public static readonly Property<DataType> DataTypeProperty = P<MonitorItem>.Register(e => e.DataType);
        /// <summary>
        /// 数据类型
        /// </summary>
        public DataType DataType
        {
            get { return GetProperty(DataTypeProperty); }
            set { SetProperty(DataTypeProperty, value); }
        }
    }

    internal class MonitorItemConfig : EntityConfig<MonitorItem>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property above to a column of
            // SPC_MONITOR_ITEM; the next line then adjusts a single column.
            Meta.MapTable("SPC_MONITOR_ITEM").MapAllProperties();
            // The Remark column is sized to 4000, while the property's validation caps input at
            // 2000 characters, so the 2000 limit is the one values meet before saving.
            Meta.Property(MonitorItem.RemarkProperty).ColumnMeta.HasLength(4000);
            Meta.EnablePhantoms();
        }
    }
}
