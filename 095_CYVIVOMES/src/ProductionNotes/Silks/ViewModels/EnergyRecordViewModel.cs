/*
 * Carries one energy-consumption record as plain values: a machine number, an instrument code and
 * name, an energy type, a begin time with an optional end time, an accumulated amount, and the
 * name of its unit. No member computes anything. Each public property forwards to the inherited
 * GetProperty and SetProperty. It passes a static Property<T> key that
 * P<EnergyRecordViewModel>.Register builds from a lambda naming that same property. The properties
 * do not depend on one another, so they may be set in any order.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.Instruments.Enum;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionNotes.Silks.ViewModels
{
    /// <summary>
    /// 能源数据记录 ViewModel
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("能源单耗 ViewModel")]
    public class EnergyRecordViewModel : ViewModel
    {
        #region 构造

        /// <summary>
        /// Does no setup, so every property holds whatever the managed-property store gives for an
        /// unset value until a caller assigns it.
        /// </summary>
        public EnergyRecordViewModel()
        {
        }


        #endregion

        #region 属性定义

        /// <summary>
        /// 机台号
        /// </summary>
        [Label("机台号")]
        public static readonly Property<string> MachineNoProperty = P<EnergyRecordViewModel>.Register(e => e.MachineNo);

        /// <summary>
        /// 机台号
        /// </summary>
        public string MachineNo
        {
            // There is no backing field: the value lives under MachineNoProperty. The Register
            // lambda ties that key to this property, so a manual rename of one without the other
            // breaks the pairing.
            get => GetProperty(MachineNoProperty);
            set => SetProperty(MachineNoProperty, value);
        }

        /// <summary>
        /// 能源类型
        /// </summary>
        [Label("能源类型")]
        public static readonly Property<EnergyType> EnergyTypeProperty = P<EnergyRecordViewModel>.Register(e => e.EnergyType);

        /// <summary>
        /// 能源类型
        /// </summary>
        public EnergyType EnergyType
        {
            // Typed as the EnergyType enum rather than free text, so callers work with enum
            // members instead of strings.
            get => GetProperty(EnergyTypeProperty);
            set => SetProperty(EnergyTypeProperty, value);
        }

        /// <summary>
        /// 开始时间
        /// </summary>
        [Label("开始时间")]
        public static readonly Property<DateTime> BeginTimeProperty = P<EnergyRecordViewModel>.Register(e => e.BeginTime);

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime BeginTime
        {
            // A non-nullable DateTime, unlike EndTime below, so this property has no null state
            // for a missing start.
            get => GetProperty(BeginTimeProperty);
            set => SetProperty(BeginTimeProperty, value);
        }

        /// <summary>
        /// 结束时间
        /// </summary>
        [Label("结束时间")]
        public static readonly Property<DateTime?> EndTimeProperty = P<EnergyRecordViewModel>.Register(e => e.EndTime);

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime? EndTime
        {
            // Nullable, so null is a storable value and a record can exist with a start but no
            // end.
            get => GetProperty(EndTimeProperty);
            set => SetProperty(EndTimeProperty, value);
        }

        /// <summary>
        /// 累计能耗
        /// </summary>
        [Label("累计能耗")]
        public static readonly Property<decimal> TotalConsumeProperty = P<EnergyRecordViewModel>.Register(e => e.TotalConsume);

        /// <summary>
        /// 累计能耗
        /// </summary>
        public decimal TotalConsume
        {
            // The decimal carries no unit of its own. The unit is known only from UnitName, so the
            // two must be read together.
            get => GetProperty(TotalConsumeProperty);
            set => SetProperty(TotalConsumeProperty, value);
        }

        /// <summary>
        /// 单位名称
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> UnitNameProperty = P<EnergyRecordViewModel>.Register(e => e.UnitName);

        /// <summary>
        /// 单位名称
        /// </summary>
        public string UnitName
        {
            // Set independently of TotalConsume; nothing in this type checks that the unit matches
            // the amount.
            get => GetProperty(UnitNameProperty);
            set => SetProperty(UnitNameProperty, value);
        }

        /// <summary>
        /// 仪表编码
        /// </summary>
        [Label("仪表编码")]
        public static readonly Property<string> InstrumentCodeProperty = P<EnergyRecordViewModel>.Register(e => e.InstrumentCode);

        /// <summary>
        /// 仪表编码
        /// </summary>
        public string InstrumentCode
        {
            // InstrumentCode and InstrumentName are separate strings with no link enforced between
            // them here.
            get => GetProperty(InstrumentCodeProperty);
            set => SetProperty(InstrumentCodeProperty, value);
        }

        /// <summary>
        /// 仪表名称
        /// </summary>
        [Label("仪表名称")]
        public static readonly Property<string> InstrumentNameProperty = P<EnergyRecordViewModel>.Register(e => e.InstrumentName);

        /// <summary>
        /// 仪表名称
        /// </summary>
        public string InstrumentName
        {
            // Last accessor in the type; like the others, it reads and writes through its
            // registered key only.
            get => GetProperty(InstrumentNameProperty);
            set => SetProperty(InstrumentNameProperty, value);
        }

        #endregion
    }
}
