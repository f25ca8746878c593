// Stand-in for DevExpress's filter criteria and filter editor (DevExpress.Data.Filtering, DevExpress.Xpf.Editors.Filtering,
// not served): the criteria is the filter's text; the filter control is a plain WPF control that holds the criteria the
// user built (no filter editor is drawn). 119's advanced query reads it.
using System.Windows.Controls;
using DevExpress.Data.Filtering;

namespace DevExpress.Data.Filtering
{
    /// <summary>A filter criteria, kept as its text.</summary>
    public class CriteriaOperator
    {
        private readonly string _text;

        public CriteriaOperator(string text) { _text = text; }

        /// <summary>The criteria of a text (null for an empty text).</summary>
        public static CriteriaOperator Parse(string text) => string.IsNullOrWhiteSpace(text) ? null : new CriteriaOperator(text);

        public override string ToString() => _text;
    }
}

namespace DevExpress.Xpf.Editors.Filtering
{
    /// <summary>The filter editor: holds the criteria that the user built.</summary>
    public class FilterControl : Control
    {
        /// <summary>The criteria that the control shows.</summary>
        public CriteriaOperator FilterCriteria { get; set; }

        /// <summary>The criteria in effect.</summary>
        public CriteriaOperator ActualFilterCriteria => this.FilterCriteria;
    }
}
