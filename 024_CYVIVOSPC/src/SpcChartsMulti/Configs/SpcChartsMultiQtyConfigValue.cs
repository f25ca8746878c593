/*
 * Holds the row and column counts for the multi-chart grid as registered managed properties. Its
 * constructor treats a zero count as unset and fills it with 3. Display renders the pair as text
 * with columns first.
 */
using System;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.SPC.SpcChartsMulti.Configs
{
    /// <summary>
    /// 多图监控显示行列数配置值
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("多图监控显示行列数")]
    public class SpcChartsMultiQtyConfigValue : ConfigValue
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public SpcChartsMultiQtyConfigValue()
        {
            // A zero count is taken to mean unset and is replaced with 3 for each axis, which
            // matches the default grid in SpcChartsMultiQtyConfig.
            if (this.RowQty == 0)
                this.RowQty = 3;

            if (this.ColumnQty == 0)
                this.ColumnQty = 3;
        }

        /// <summary>
        /// 行数
        /// </summary>
        [Label("行数")]
        public static readonly Property<int> RowQtyProperty = P<SpcChartsMultiQtyConfigValue>.Register(e => e.RowQty);

        /// <summary>
        /// 行数
        /// </summary>
        public int RowQty
        {
            // The value is kept in the framework property store under RowQtyProperty, not in a
            // backing field.
            get => GetProperty(RowQtyProperty);
            set => SetProperty(RowQtyProperty, value);
        }

        /// <summary>
        /// 列数
        /// </summary>
        [Label("列数")]
        public static readonly Property<int> ColumnQtyProperty = P<SpcChartsMultiQtyConfigValue>.Register(e => e.ColumnQty);

        /// <summary>
        /// 列数
        /// </summary>
        public int ColumnQty
        {
            get => GetProperty(ColumnQtyProperty);
            set => SetProperty(ColumnQtyProperty, value);
        }

#region override
        public override string Display()
        {
            // Columns come before rows, so ColumnQty 4 and RowQty 2 give "4列2行".
            return string.Format("{0}列{1}行", this.ColumnQty, this.RowQty);
        }
#endregion
    }
}
