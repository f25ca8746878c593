/*
 * Builds a chart row of pillar container blocks, one for each item of the given row, all with the
 * same size and warning threshold, and keeps that row as Data.
 */
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.Facilitys;
using System.Drawing;
using System.Linq;
using System.Collections.Generic;

namespace CYVIVO.Gantt {

    public class PillarChartLiner : ChartLiner {

        /// <summary>
        /// 柱状图
        /// </summary>
        /// <param name="location"></param>
        /// <param name="blockWidth"></param>
        /// <param name="blockHeight"></param>
        public PillarChartLiner(Point location, PillarContainerRow row, int blockWidth, int blockHeight
            , double warnningValue = 1, int viewStyle = 0) : base(location) {
            this.Data = row;

            this.LevelWarnningValue = warnningValue;

            foreach (var item in row.Items) {
                ShapeBlock block = null;

                block = new PillarContainerBlock(blockWidth, blockHeight, item, warnningValue);

                this.AddBlock(block);
            }
        }

        /// <summary>
        /// This typed view hides the base list; Cast throws during enumeration if any block in the
        /// row is not a PillarContainerBlock.
        /// </summary>
        public new IEnumerable<PillarContainerBlock> LstBlock => base.LstBlock.Cast<PillarContainerBlock>();

        public FacilityGroup Tag {
            get {
                // Returns null when there is no data or when its Tag is not a FacilityGroup.
                if (Data != null) return Data.Tag as FacilityGroup;
                return null;

            }
        }

        public PillarContainerRow Data { get; set; }

        public double LevelWarnningValue { get; set; }
    }
}
