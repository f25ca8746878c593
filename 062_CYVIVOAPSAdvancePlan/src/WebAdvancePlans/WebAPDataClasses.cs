/*
 * Plain data shapes serialised for the page's JavaScript charts and dynamic tables. A chart is
 * nested TotalData → Row → Container (time window) → PillarTemp → PillarDetail, and each level's
 * totals are computed on read from the level below. HeaderAndData carries a table with header
 * names plus rows of string cells.
 */
using CYVIVO.APS.Common;
using CYVIVO.APS.Common.AdvancePlans;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.AdvancePlan.WebAdvancePlans
{
    /// <summary>
    /// 页面JavaScript中使用的数据
    /// 为绘制图表等使用
    /// </summary>
    public class WebAPDataClasses
    {
        public class TotalData
        {
            public List<Row> rows { get; set; } = new List<Row>();
            public Config config { get; set; } = new Config();
        }
        public class Config
        {
            public double width { get; set; }
            public double height { get; set; }
            public double levelWarningValue { get; set; }
        }
        public class Row
        {
            /// <summary>
            /// Largest pillar total across all containers in this row, or 0 when there are no
            /// containers. For example, containers whose pillars total 3.5 and 7.25, and 4, give
            /// 7.25.
            /// </summary>
            public double MaxValue
            {
                get
                {
                    if (containers.Count > 0)
                    {
                        return containers.Max(c => c.pillars.Max(p => p.totalValue));
                    }
                    return 0;
                }
            }

            /// <summary>
            /// Each container is a time window given by beginTime and endTime, with the pillars
            /// drawn inside it.
            /// </summary>
            public List<Container> containers { get; set; } = new List<Container>();
            public List<string> heads { get; set; } = new List<string>();
            public List<double> headIds { get; set; } = new List<double>();
        }
        public class Container
        {
            public DateTime beginTime { get; set; }
            public DateTime endTime { get; set; }
            public List<PillarTemp> pillars { get; set; } = new List<PillarTemp>();

        }
        public class PillarTemp
        {
            /// <summary>
            /// Sums detail values and rounds to 2 decimals, and returns 0 when there are no
            /// details. For example, 0.5 and 1.257 give 1.757, which rounds to 1.76. Math.Round
            /// uses banker's rounding at exact midpoints.
            /// </summary>
            public double totalValue
            {
                get
                {
                    if (details.Count > 0)
                    {
                        return Math.Round(details.Sum(d => d.value), 2);
                    }
                    return 0;
                }
            }

            /// <summary>
            /// Each pillar carries a PillarType, and each of its details carries a PillarItemType,
            /// so a chart can group and colour at both levels.
            /// </summary>
            public PillarType PillarType { get; set; }
            public List<PillarDetail> details { get; set; } = new List<PillarDetail>();
        }

        public class PillarDetail
        {
            public PillarItemType type { get; set; }
            public double value { get; set; }
        }

        /// <summary>
        /// 动态表头名称及内部数据列表的数据对象
        /// </summary>
        [Serializable]
        public class HeaderAndData
        {
            public List<string> HeaderNames { get; set; } = new List<string>();//表头列名
            public List<DataRow> DataRows { get; set; } = new List<DataRow>();//数值列 数据对象
        }

        /// <summary>
        /// 数值列 数据对象
        /// </summary>
        [Serializable]
        public class DataRow
        {
            /// <summary>
            /// Cells shown as summary values before a row's child rows are listed.
            /// </summary>
            public List<string> HeaderData { get; set; } = new List<string>();//第一三行的值，适用于，需要先统计出总和，再对具体的指标展开列举的情况
            public List<ChildRow> ChildRows { get; set; } = new List<ChildRow>();//第二行的值
        }

        /// <summary>
        /// 最细分一级的数据，即最细一级的数据，进行动态的列举
        /// </summary>
        [Serializable]
        public class ChildRow
        {
            public List<string> DynamicData { get; set; } = new List<string>();//第二行的 具体值，动态的数据正是基于这个字段
        }
    }
}
