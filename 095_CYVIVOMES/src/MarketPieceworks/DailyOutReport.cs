/*
 * Holds one monthly target-and-remark row for a report, described by year, month, organisation
 * code, type, machine, back type and width, with a target quantity and a remark. Each value lives
 * in a static managed property registered through P<DailyOutReport>.Register. Each CLR property
 * only forwards to GetProperty or SetProperty, so the property registry holds the data rather than
 * a backing field. The Label attributes supply the display captions, and the class has no logic of
 * its own: no validation, defaults or derived values.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MES.MarketPieceworks
{
    /// <summary>
    /// 草坪报表目标备注
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label(" 草坪报表目标备注")]
    public class DailyOutReport : DataEntity
    {
        #region 预定义属性

        /// <summary>
        /// Year 的属性信息。
        /// </summary>
        [Label("年份")]
        public static readonly Property<int> YearProperty = P<DailyOutReport>.Register(e => e.Year);

        /// <summary>
        /// 获取/设置 Year。
        /// </summary>
        public int Year
        {
            // Year is a non-nullable int, so the entity cannot express a missing year; the setter
            // stores whatever number it is given.
            get { return this.GetProperty(YearProperty); }
            set { this.SetProperty(YearProperty, value); }
        }

        /// <summary>
        /// Month 的属性信息。
        /// </summary>
        [Label("月份")]
        public static readonly Property<int> MonthProperty = P<DailyOutReport>.Register(e => e.Month);

        /// <summary>
        /// 获取/设置 Month。
        /// </summary>
        public int Month
        {
            // Month is likewise a plain int with no range applied in this class, so a 0 or a 13 is
            // stored as given.
            get { return this.GetProperty(MonthProperty); }
            set { this.SetProperty(MonthProperty, value); }
        }

        /// <summary>
        /// OrgCode 的属性信息。
        /// </summary>
        [Label("工厂")]
        public static readonly Property<string> OrgCodeProperty = P<DailyOutReport>.Register(e => e.OrgCode);

        /// <summary>
        /// 获取/设置 OrgCode。
        /// </summary>
        public string OrgCode
        {
            // OrgCode is a string code, not a reference to an organisation entity, so setting it
            // resolves or checks no link.
            get { return this.GetProperty(OrgCodeProperty); }
            set { this.SetProperty(OrgCodeProperty, value); }
        }

        /// <summary>
        /// Type 的属性信息。
        /// </summary>
        [Label("类型")]
        public static readonly Property<string> TypeProperty = P<DailyOutReport>.Register(e => e.Type);

        /// <summary>
        /// 获取/设置 Type。
        /// </summary>
        public string Type
        {
            get { return this.GetProperty(TypeProperty); }
            set { this.SetProperty(TypeProperty, value); }
        }

        /// <summary>
        /// MachineNo 的属性信息。
        /// </summary>
        [Label("机台")]
        public static readonly Property<string> MachineNoProperty = P<DailyOutReport>.Register(e => e.MachineNo);

        /// <summary>
        /// 获取/设置 MachineNo。
        /// </summary>
        public string MachineNo
        {
            get { return this.GetProperty(MachineNoProperty); }
            set { this.SetProperty(MachineNoProperty, value); }
        }

        /// <summary>
        /// BackType 的属性信息。
        /// </summary>
        [Label("胶种")]
        public static readonly Property<string> BackTypeProperty = P<DailyOutReport>.Register(e => e.BackType);

        /// <summary>
        /// 获取/设置 BackType。
        /// </summary>
        public string BackType
        {
            get { return this.GetProperty(BackTypeProperty); }
            set { this.SetProperty(BackTypeProperty, value); }
        }

        /// <summary>
        /// Width 的属性信息。
        /// </summary>
        [Label("幅宽")]
        public static readonly Property<string> WidthProperty = P<DailyOutReport>.Register(e => e.Width);

        /// <summary>
        /// 获取/设置 Width。
        /// </summary>
        public string Width
        {
            // Width is stored as a string, so sorting or comparing widths compares text, and under
            // ordinal order "90" comes after "100".
            get { return this.GetProperty(WidthProperty); }
            set { this.SetProperty(WidthProperty, value); }
        }

        /// <summary>
        /// TargetQty 的属性信息。
        /// </summary>
        [Label("目标")]
        public static readonly Property<string> TargetQtyProperty = P<DailyOutReport>.Register(e => e.TargetQty);

        /// <summary>
        /// 获取/设置 TargetQty。
        /// </summary>
        public string TargetQty
        {
            // TargetQty is also a string, so any arithmetic needs the caller to parse it first,
            // and an empty or non-numeric value will not parse as a number.
            get { return this.GetProperty(TargetQtyProperty); }
            set { this.SetProperty(TargetQtyProperty, value); }
        }

        /// <summary>
        /// RemarkNote 的属性信息。
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkNoteProperty = P<DailyOutReport>.Register(e => e.RemarkNote);

        /// <summary>
        /// 获取/设置 RemarkNote。
        /// </summary>
        public string RemarkNote
        {
            get { return this.GetProperty(RemarkNoteProperty); }
            set { this.SetProperty(RemarkNoteProperty, value); }
        }

        #endregion 预定义属性
    }
}
