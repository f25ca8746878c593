/*
 * Sets up the list view for number-rule details and adds a derived read-only flag for the Segment
 * column. Segment is shown with a number-segment editor and Config with the barcode config editor.
 */
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO;
using CYVIVO.ManagedProperty;
using CYVIVO.Wpf.Common.NumberRules;

namespace CYVIVO.Wpf.Common.NumberRules
{
    [CompiledPropertyDeclarer]
    internal class NumberRuleDetailViewConfig : WPFViewConfig<NumberRuleDetail>
    {
        #region Properties

        /// <summary>
        /// SegmentReadonly is computed by GetSegmentReadonly and lists SegmentProperty as its
        /// source, so the flag follows changes to Segment.
        /// </summary>
        public static readonly Property<bool> SegmentReadonlyProperty = P<NumberRuleDetail>.RegisterExtensionReadOnly("SegmentReadonly", typeof(NumberRuleDetailViewConfig), GetSegmentReadonly, NumberRuleDetail.SegmentProperty);
        /// <summary>
        /// Returns true for any detail that is not New. A New detail is locked only once a segment
        /// is set, so a new row with no segment stays editable.
        /// </summary>
        public static bool GetSegmentReadonly(NumberRuleDetail me)
        {
            if (me.PersistenceStatus != Domain.PersistenceStatus.New)
                return true;
            return me.Segment != null;
        }
        #endregion

        #region Base Override
        protected override void ConfigListView()
        {
            using (View.OrderProperties(1))
            {
                View.Property(p => p.Segment).UseNumberSegmentEditor();
                View.Property(p => p.Regular);
                View.Property(p => p.Length);
                // Config is edited through BarcodeConfigEditor, which looks its editor up by this
                // registered name.
                View.Property(p => p.Config).UseEditor(BarcodeConfigEditor.EditorName);
            }
        }

        #endregion
    }
}
