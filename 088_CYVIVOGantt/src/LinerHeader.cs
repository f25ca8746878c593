/*
 * Draws the resource column beside the Gantt canvas. InitUI builds one label row per production
 * liner at the liner's vertical position and height, tagging each label with its Facility; Caption
 * puts together the label text from the facility name, its process tech type name and any SAM and
 * priority flag. _dicFacilityRect caches each label's bounds for click hit-testing, so UpdateRects
 * must run after anything that builds, scrolls or resizes the rows. RefreshHeaderFlag replaces the
 * flags and rewrites every caption.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CYVIVO.APS.Common.Facilitys;

namespace CYVIVO.Gantt
{
    /// <summary>
    /// 生产线标题：画布每条生产线左侧的资源名（子资源缩进，带工艺类型与标记），随画布上下滚动，点击时通知所点的资源。
    /// </summary>
    public sealed class LinerHeader : StretchPanel
    {
        /// <summary>
        /// Rebuilt by UpdateRects and searched by OnMouseClick.
        /// </summary>
        private Dictionary<Facility, Rectangle> _dicFacilityRect = new Dictionary<Facility, Rectangle>();
        /// <summary>
        /// Keyed by facility ID; filled by RefreshHeaderFlag and emptied by Clear.
        /// </summary>
        private Dictionary<double, FacilityFlag> _flags = new Dictionary<double, FacilityFlag>();
        /// <summary>
        /// Keyed by ProcessTechTypeId; Clear does not reset it.
        /// </summary>
        private Dictionary<double, string> _processTechTypeNames = new Dictionary<double, string>();

        public delegate void FacilityHeaderClickHandle(Facility fa);

        /// <summary>点击了某资源的标题</summary>
        public event FacilityHeaderClickHandle OnFacilityHeaderClick;

        /// <summary>各资源标题在面板上的位置</summary>
        public Dictionary<Facility, Rectangle> DicFacilityRect
        {
            get { return _dicFacilityRect; }
            // A null assignment becomes an empty dictionary so later lookups need no null check.
            set { _dicFacilityRect = value ?? new Dictionary<Facility, Rectangle>(); }
        }

        /// <summary>
        /// 为分组中的每条生产线建一行标题，与生产线等高、同位置
        /// </summary>
        public void InitUI(List<LinerGroup> lstGroup, Dictionary<double, string> processTechTypeNames)
        {
            _processTechTypeNames = processTechTypeNames ?? new Dictionary<double, string>();
            var rows = new List<ChartLiner>();
            // Only ProductionLiner rows get a header; other liners in the groups are skipped.
            foreach (var liner in lstGroup.SelectMany(g => g.LstLiner).OfType<ProductionLiner>())
            {
                // Each row starts at the liner's initial Y, so header and canvas rows line up
                // while unscrolled.
                var row = new ChartLiner(new Point(0, liner.InitLocation.Y));
                // Child facilities (ParentId > 0) use the lighter WhiteSmoke, top-level ones
                // Gainsboro; the Tag is the Facility, through which Labels and Caption find the
                // facility again.
                var label = new LabelBlock(Width, liner.Height, liner.Facility.ParentId > 0 ? Color.WhiteSmoke : Color.Gainsboro, Caption(liner.Facility)) { Tag = liner.Facility };
                row.AddBlock(label);
                rows.Add(row);
            }
            // Rows are installed before UpdateRects so the bounds cached are those of the new
            // labels.
            InitChartLiner(rows);
            UpdateRects();
            Refresh();
        }

        /// <summary>
        /// 上下滚动：offsetY 为画布内容的纵向位置（向上滚动为负）
        /// </summary>
        public void RefreshByScroll(int offsetY)
        {
            // The offset's sign is flipped before the inherited overload is called, and the cached
            // bounds are then refreshed to the scrolled positions.
            RefreshByScroll(-offsetY, 0, true);
            UpdateRects();
        }

        /// <summary>
        /// 在资源标题上显示资源的排程标记（SAM、优先级）
        /// </summary>
        public void RefreshHeaderFlag(IEnumerable<FacilityFlag> flags)
        {
            // Null gives no flags; several flags for one facility keep the last one.
            _flags = (flags ?? Enumerable.Empty<FacilityFlag>()).GroupBy(f => f.FacilityID).ToDictionary(g => g.Key, g => g.Last());
            // Every caption is rebuilt, so facilities that lost their flag also lose the SAM text.
            foreach (var label in Labels()) label.Title = Caption((Facility)label.Tag);
            Refresh();
        }

        public void Clear()
        {
            // Removes all rows, cached bounds and flags, but keeps the process tech type names.
            InitChartLiner(new List<ChartLiner>());
            _dicFacilityRect.Clear();
            _flags.Clear();
            Refresh();
        }

        /// <summary>
        /// Labels are found by their Facility tag, not by row position.
        /// </summary>
        private IEnumerable<ShapeBlock> Labels() => LstLiner.SelectMany(l => l.LstBlock).Where(b => b.Tag is Facility);

        private string Caption(Facility fa)
        {
            // Children get two leading spaces: ParentId 5, name "Press 1", tech type "Molding",
            // SAM 12, priority "A" give "  Press 1(Molding) SAM:12 A".
            var text = (fa.ParentId > 0 ? "  " : "") + fa.FacilityName;
            if (_processTechTypeNames.TryGetValue(fa.ProcessTechTypeId, out var techType) && !string.IsNullOrEmpty(techType)) text += "(" + techType + ")";
            if (_flags.TryGetValue(fa.ID, out var flag)) text += " SAM:" + flag.SAM + (string.IsNullOrEmpty(flag.Priority) ? "" : " " + flag.Priority);
            return text;
        }

        private void UpdateRects()
        {
            // ToDictionary throws if two labels carry the same Facility, so each facility must
            // appear once.
            _dicFacilityRect = Labels().ToDictionary(b => (Facility)b.Tag, b => b.Bounds);
        }

        protected override void OnResize(System.EventArgs eventargs)
        {
            base.OnResize(eventargs);
            // Rows and their labels follow the panel's width, and then the cached bounds are
            // refreshed.
            foreach (var row in LstLiner)
            {
                row.SetWidth(Width);
                row.LstBlock.ForEach(b => b.SetWidth(Width));
            }
            UpdateRects();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            // With no hit, FirstOrDefault returns a pair with a null key, so no event is raised;
            // if bounds overlap, the first match wins.
            var hit = _dicFacilityRect.FirstOrDefault(p => p.Value.Contains(e.Location));
            if (hit.Key != null) OnFacilityHeaderClick?.Invoke(hit.Key);
        }
    }
}
