/*
 * Defines a root entity holding extra settings for a control chart definition: a CPK recording
 * period, what the chart's horizontal axis shows, a group field name, upper and lower
 * specification limits and a data precision. Unlike the child entities beside it, it carries no
 * reference to a definition. Its internal config binds it to the SPC_DEF_OTHER_CONFIG table. The
 * constructor seeds the precision, so every new instance starts at two digits.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.SPC.ControlChartDefinitions
{
    /// <summary>
    /// 其它配置
    /// </summary>
    [Label("控制图定义其它设置")]
    [RootEntity]
    [Serializable]
    public class OtherConfig : DataEntity
    {
        /// <summary>
        /// Runs on every construction; the int 2 converts to decimal? and lies inside the declared
        /// 0 to 6 range for Digits.
        /// </summary>
        public OtherConfig()
        {
            var defaultDigits = 2;
            this.Digits = defaultDigits;
        }
        /// <summary>
        /// cpk记录时间
        /// </summary>
        [Label("CPK记录时间间隔(分钟)")]
        public static readonly Property<decimal?> RecordPeriodProperty = P<OtherConfig>.Register(e => e.RecordPeriod);
        /// <summary>
        /// Nullable, so a definition may have no recording period at all.
        /// </summary>
        public decimal? RecordPeriod
        {
            get => GetProperty(RecordPeriodProperty);
            set => SetProperty(RecordPeriodProperty, value);
        }

        /// <summary>
        /// 横轴显示内容类型
        /// </summary>
        [Label("chart横轴显示字段")]
        public static readonly Property<ChartXAreaType> ChartXAreaTypeProperty = P<OtherConfig>.Register(e => e.ChartXAreaType);
        public ChartXAreaType ChartXAreaType
        {
            get => GetProperty(ChartXAreaTypeProperty);
            set => SetProperty(ChartXAreaTypeProperty, value);
        }

        [Label("分组字段")]
        [MaxLength(40)]
        public static readonly Property<string> GroupNameProperty = P<OtherConfig>.Register(e => e.GroupName);
        /// <summary>
        /// 分组字段
        /// </summary>
        public string GroupName
        {
            get => GetProperty(GroupNameProperty);
            set => SetProperty(GroupNameProperty, value);
        }

        /// <summary>
        /// 规格上限
        /// </summary>
        [Label("规格上限")]
        public static readonly Property<decimal?> SpecLimitMaxProperty = P<OtherConfig>.Register(e => e.SpecLimitMax);
        /// <summary>
        /// Both limits are nullable and stored separately, so a one-sided specification can leave
        /// either unset, and the two are not compared here.
        /// </summary>
        public decimal? SpecLimitMax
        {
            get => GetProperty(SpecLimitMaxProperty);
            set => SetProperty(SpecLimitMaxProperty, value);
        }

        /// <summary>
        /// 规格下限
        /// </summary>
        [Label("规格下限")]
        public static readonly Property<decimal?> SpecLimitLowProperty = P<OtherConfig>.Register(e => e.SpecLimitLow);
        public decimal? SpecLimitLow
        {
            get => GetProperty(SpecLimitLowProperty);
            set => SetProperty(SpecLimitLowProperty, value);
        }

        /// <summary>
        /// 数据精度
        /// </summary>
        [Label("数据精度")]
        [MinValue(0)]
        [MaxValue(6)]
        public static readonly Property<decimal?> DigitsProperty = P<OtherConfig>.Register(e => e.Digits);
        /// <summary>
        /// Declared as decimal? although it counts digits; MinValue and MaxValue bound it to 0
        /// through 6, so 2 is valid and 7 is out of range.
        /// </summary>
        public decimal? Digits
        {
            get => GetProperty(DigitsProperty);
            set => SetProperty(DigitsProperty, value);
        }
    }

    internal class OtherConfigConfig : EntityConfig<OtherConfig>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("SPC_DEF_OTHER_CONFIG").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
