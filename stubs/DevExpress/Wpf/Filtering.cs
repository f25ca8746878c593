// Stand-in for DevExpress's filter criteria and filter editor (DevExpress.Data.Filtering, DevExpress.Xpf.Editors.Filtering,
// not served): the criteria is the filter's text; the filter control is a plain WPF control that holds the criteria the
// user built (no filter editor is drawn), its fields (FilterColumn) and their editor settings. 119's advanced query reads it.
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
    using System;
    using System.Collections.Generic;

    /// <summary>The filter editor: holds the criteria that the user built.</summary>
    public class FilterControl : Control
    {
        /// <summary>The criteria that the control shows.</summary>
        public CriteriaOperator FilterCriteria { get; set; }

        /// <summary>The criteria in effect.</summary>
        public CriteriaOperator ActualFilterCriteria => this.FilterCriteria;

        /// <summary>The columns (fields) the criteria can be built of.</summary>
        public IEnumerable<FilterColumn> FilterColumns { get; set; }
    }

    /// <summary>A field the filter editor offers: its name, caption, type and editor settings.</summary>
    public class FilterColumn
    {
        public string FieldName { get; set; }

        public object ColumnCaption { get; set; }

        public Type ColumnType { get; set; }

        public DevExpress.Xpf.Editors.Settings.BaseEditSettings EditSettings { get; set; }
    }
}

namespace DevExpress.Xpf.Editors.Settings
{
    /// <summary>The settings of a text editor.</summary>
    public class TextEditSettings : BaseEditSettings
    {
        public double MaxWidth { get; set; } = double.PositiveInfinity;
    }
}
