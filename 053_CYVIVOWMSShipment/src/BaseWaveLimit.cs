/*
 * Defines a persistable root entity that holds the numeric thresholds and switches bounding how a
 * wave is formed. Every field follows one pattern: a static Property object is registered through
 * P<BaseWaveLimit>.Register and paired with an instance property whose getter and setter go
 * through GetProperty and SetProperty. Values therefore live in the entity's managed property
 * store rather than in C# fields. The standard order count, the overlap percentage and the
 * order-count floor are Required and non-nullable. The other count, line, quantity, weight and
 * volume limits are nullable upper/lower pairs, and two booleans follow.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 基础波次限制信息
    /// </summary>
    [CYVIVO.RootEntity]
    [Serializable]
    [Label("基礎波次限制信息")]
    [DisplayMember("Id")]
    public class BaseWaveLimit : CYVIVO.Domain.DataEntity
    {
        /// <summary>
        /// 波次标准订单数
        /// </summary>
        [Required]
        [Label("波次标准订单数")]
        public static readonly CYVIVO.Domain.Property<int> WaveStandardOrderNumProperty = P<BaseWaveLimit>.Register(e => e.WaveStandardOrderNum);
        /// <summary>
        /// Reads and writes go only through WaveStandardOrderNumProperty, so any new field should
        /// copy this register-plus-accessor pair; a plain auto-property would bypass GetProperty
        /// and SetProperty.
        /// </summary>
        public int WaveStandardOrderNum
        {
            get { return GetProperty(WaveStandardOrderNumProperty); }
            set { SetProperty(WaveStandardOrderNumProperty, value); }
        }
        /// <summary>
        /// 重合度下限
        /// </summary>
        [Required]
        [Label("物料重合度下限(%)")]
        public static readonly CYVIVO.Domain.Property<decimal> RedundancyProperty = P<BaseWaveLimit>.Register(e => e.Redundancy);
        /// <summary>
        /// Typed decimal and labelled as a percentage, so a value such as 60 stands for 60 percent;
        /// the class declares no range attribute on it, unlike the MinValue and MaxValue seen on
        /// other entities.
        /// </summary>
        public decimal Redundancy
        {
            get { return GetProperty(RedundancyProperty); }
            set { SetProperty(RedundancyProperty, value); }
        }
        /// <summary>
        /// 订单数下限
        /// </summary>
        [Required]
        [Label("订单数下限")]
        public static readonly CYVIVO.Domain.Property<int> ShippOrderQtyLowLimtProperty = P<BaseWaveLimit>.Register(e => e.ShippOrderQtyLowLimt);
        /// <summary>
        /// Unlike the limits declared after it, this lower bound is non-nullable and Required, so
        /// every record carries an order-count floor.
        /// </summary>
        public int ShippOrderQtyLowLimt
        {
            get { return GetProperty(ShippOrderQtyLowLimtProperty); }
            set { SetProperty(ShippOrderQtyLowLimtProperty, value); }
        }
        /// <summary>
        /// 品种数上限
        /// </summary>
        [Label("品种数上限")]
        public static readonly CYVIVO.Domain.Property<int?> ItemQtyUpLimitProperty = P<BaseWaveLimit>.Register(e => e.ItemQtyUpLimit);
        /// <summary>
        /// The int? type lets this cap be left empty, and no Required attribute demands a value.
        /// </summary>
        public int? ItemQtyUpLimit
        {
            get { return GetProperty(ItemQtyUpLimitProperty); }
            set { SetProperty(ItemQtyUpLimitProperty, value); }
        }
        /// <summary>
        /// 行上限
        /// </summary>
        [Label("订单行上限")]
        public static readonly CYVIVO.Domain.Property<int?> LineUpLimitProperty = P<BaseWaveLimit>.Register(e => e.LineUpLimit);
        /// <summary>
        /// Each side of the line-count pair is nullable on its own, so a record may set only the
        /// upper bound, only the lower one, both or neither.
        /// </summary>
        public int? LineUpLimit
        {
            get { return GetProperty(LineUpLimitProperty); }
            set { SetProperty(LineUpLimitProperty, value); }
        }
        /// <summary>
        /// 行下限
        /// </summary>
        [Label("订单行下限")]
        public static readonly CYVIVO.Domain.Property<int?> LineLowLimitProperty = P<BaseWaveLimit>.Register(e => e.LineLowLimit);
        public int? LineLowLimit
        {
            get { return GetProperty(LineLowLimitProperty); }
            set { SetProperty(LineLowLimitProperty, value); }
        }
        /// <summary>
        /// 订货数上限
        /// </summary>
        [Label("订货数上限")]
        public static readonly CYVIVO.Domain.Property<Decimal?> QtyUpLimitProperty = P<BaseWaveLimit>.Register(e => e.QtyUpLimit);
        /// <summary>
        /// Quantity limits are decimal rather than int, so fractional quantities such as 2.5 can be
        /// expressed.
        /// </summary>
        public Decimal? QtyUpLimit
        {
            get { return GetProperty(QtyUpLimitProperty); }
            set { SetProperty(QtyUpLimitProperty, value); }
        }
        /// <summary>
        /// 订货数下限
        /// </summary>
        [Label("订货数下限")]
        public static readonly CYVIVO.Domain.Property<Decimal?> QtyLowLimitProperty = P<BaseWaveLimit>.Register(e => e.QtyLowLimit);
        public Decimal? QtyLowLimit
        {
            get { return GetProperty(QtyLowLimitProperty); }
            set { SetProperty(QtyLowLimitProperty, value); }
        }
        /// <summary>
        /// 重量上限，单位KG
        /// </summary>
        [Label("重量上限(KG)")]
        public static readonly CYVIVO.Domain.Property<Decimal?> WeightUpLimitProperty = P<BaseWaveLimit>.Register(e => e.WeightUpLimit);
        /// <summary>
        /// Stored in kilograms, as the label states, so a weight measured in other units has to be
        /// converted before it is written here.
        /// </summary>
        public Decimal? WeightUpLimit
        {
            get { return GetProperty(WeightUpLimitProperty); }
            set { SetProperty(WeightUpLimitProperty, value); }
        }
        /// <summary>
        /// 重量下限，单位KG
        /// </summary>
        [Label("重量下限(KG)")]
        public static readonly CYVIVO.Domain.Property<Decimal?> WeightLowLimitProperty = P<BaseWaveLimit>.Register(e => e.WeightLowLimit);
        public Decimal? WeightLowLimit
        {
            get { return GetProperty(WeightLowLimitProperty); }
            set { SetProperty(WeightLowLimitProperty, value); }
        }

        /// <summary>
        /// 体积上限，单位M³
        /// </summary>
        [Label("体积上限(M³)")]
        public static readonly CYVIVO.Domain.Property<Decimal?> VolumeUpLimitProperty = P<BaseWaveLimit>.Register(e => e.VolumeUpLimit);
        /// <summary>
        /// Stored in cubic metres, as the label states; the lower bound below uses the same unit.
        /// </summary>
        public Decimal? VolumeUpLimit
        {
            get { return GetProperty(VolumeUpLimitProperty); }
            set { SetProperty(VolumeUpLimitProperty, value); }
        }
        /// <summary>
        /// 体积下限，单位M³
        /// </summary>
        [Label("体积下限(M³)")]
        public static readonly CYVIVO.Domain.Property<Decimal?> VolumeLowLimitProperty = P<BaseWaveLimit>.Register(e => e.VolumeLowLimit);
        public Decimal? VolumeLowLimit
        {
            get { return GetProperty(VolumeLowLimitProperty); }
            set { SetProperty(VolumeLowLimitProperty, value); }
        }

        /// <summary>
        /// 相关单号一致
        /// </summary>
        [Label("相关单号一致")]
        public static readonly Property<bool> IsMatchProperty = P<BaseWaveLimit>.Register(e => e.IsMatch);
        /// <summary>
        /// A plain bool, so unlike the nullable limits it always holds true or false and has no
        /// empty state.
        /// </summary>
        public bool IsMatch
        {
            get { return GetProperty(IsMatchProperty); }
            set { SetProperty(IsMatchProperty, value); }
        }
        /// <summary>
        /// 过滤已有波次发运单
        /// </summary>
        [Label("过滤已有波次发运单")]
        public static readonly Property<bool> IsHasWaveProperty = P<BaseWaveLimit>.Register(e => e.IsHasWave);
        /// <summary>
        /// Also non-nullable, so it always holds true or false and is independent of IsMatch.
        /// </summary>
        public bool IsHasWave
        {
            get { return GetProperty(IsHasWaveProperty); }
            set { SetProperty(IsHasWaveProperty, value); }
        }

    }
}
