// Stand-in for the DevExpress WPF pivot grid (DevExpress.Xpf.PivotGrid, not served): the pivot grid control with its fields
// (field name, caption, area, date group interval), its data source and the display-text, chart-data and field-area events
// that 025's qualified-rate report handles; its layout file keeps each field's area. Only the members the parts use; no
// DevExpress pivot behaviour (summaries, cells, drawing) is rebuilt.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace DevExpress.Xpf.PivotGrid
{
    /// <summary>The area a field is shown in.</summary>
    public enum FieldArea
    {
        RowArea,
        ColumnArea,
        FilterArea,
        DataArea
    }

    /// <summary>How a date field's values are grouped.</summary>
    public enum FieldGroupInterval
    {
        Default,
        Date,
        DateWeekOfYear,
        DateMonth,
        DateYear
    }

    /// <summary>The kind of a row or column header value.</summary>
    public enum FieldValueType
    {
        Value,
        Total,
        GrandTotal,
        CustomTotal
    }

    /// <summary>The part of a chart item a pivot value goes to.</summary>
    public enum PivotChartItemDataMember
    {
        Argument,
        Series,
        Value
    }

    /// <summary>The pivot grid: its fields and data source.</summary>
    public class PivotGridControl : Control
    {
        public ObservableCollection<PivotGridField> Fields { get; } = new ObservableCollection<PivotGridField>();

        public object DataSource { get; set; }

        public event EventHandler<PivotCustomChartDataSourceDataEventArgs> CustomChartDataSourceData;
        public event EventHandler<PivotFieldDisplayTextEventArgs> FieldValueDisplayText;
        public event EventHandler<PivotCellDisplayTextEventArgs> CustomCellDisplayText;
        public event EventHandler<PivotFieldEventArgs> FieldAreaChanged;

        public void ReloadData()
        {
            this.InvalidateVisual();
        }

        /// <summary>Writes each field's name and area to the file.</summary>
        public void SaveLayoutToXml(string path)
        {
            new XElement("Layout", this.Fields.Select(f => new XElement("Field", new XAttribute("Name", f.Name ?? string.Empty), new XAttribute("Area", f.Area)))).Save(path);
        }

        /// <summary>Puts each field named in the file back in its saved area.</summary>
        public void RestoreLayoutFromXml(string path)
        {
            foreach (var element in XElement.Load(path).Elements("Field"))
            {
                var field = this.Fields.FirstOrDefault(f => f.Name == (string)element.Attribute("Name"));
                if (field == null) continue;
                field.Area = (FieldArea)Enum.Parse(typeof(FieldArea), (string)element.Attribute("Area"));
                this.FieldAreaChanged?.Invoke(this, new PivotFieldEventArgs(field));
            }
        }
    }

    /// <summary>A pivot grid field.</summary>
    public class PivotGridField : FrameworkContentElement
    {
        public string FieldName { get; set; }
        public string Caption { get; set; }
        public FieldArea Area { get; set; }
        public FieldGroupInterval GroupInterval { get; set; }
    }

    public class PivotFieldEventArgs : EventArgs
    {
        public PivotFieldEventArgs(PivotGridField field) { this.Field = field; }

        public PivotGridField Field { get; }
    }

    public class PivotFieldDisplayTextEventArgs : PivotFieldEventArgs
    {
        public PivotFieldDisplayTextEventArgs(PivotGridField field, FieldValueType valueType, object value, string displayText) : base(field)
        {
            this.ValueType = valueType;
            this.Value = value;
            this.DisplayText = displayText;
        }

        public FieldValueType ValueType { get; }
        public object Value { get; }
        public string DisplayText { get; set; }
    }

    public class PivotCustomChartDataSourceDataEventArgs : EventArgs
    {
        public PivotChartItemDataMember ItemDataMember { get; set; }
        public object Value { get; set; }
    }

    /// <summary>A cell's position and header kinds; the values of other cells come through the given lookup.</summary>
    public class PivotCellBaseEventArgs : EventArgs
    {
        private readonly Func<int, int, object> _getCellValue;

        public PivotCellBaseEventArgs(int columnIndex, int rowIndex, FieldValueType columnValueType, FieldValueType rowValueType, Func<int, int, object> getCellValue)
        {
            this.ColumnIndex = columnIndex;
            this.RowIndex = rowIndex;
            this.ColumnValueType = columnValueType;
            this.RowValueType = rowValueType;
            _getCellValue = getCellValue;
        }

        public int ColumnIndex { get; }
        public int RowIndex { get; }
        public FieldValueType ColumnValueType { get; }
        public FieldValueType RowValueType { get; }

        public object GetCellValue(int columnIndex, int rowIndex) => _getCellValue?.Invoke(columnIndex, rowIndex);
    }

    public class PivotCellDisplayTextEventArgs : PivotCellBaseEventArgs
    {
        public PivotCellDisplayTextEventArgs(int columnIndex, int rowIndex, FieldValueType columnValueType, FieldValueType rowValueType, Func<int, int, object> getCellValue, string displayText)
            : base(columnIndex, rowIndex, columnValueType, rowValueType, getCellValue)
        {
            this.DisplayText = displayText;
        }

        public string DisplayText { get; set; }
    }
}
