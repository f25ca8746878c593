/*
 * Bundles one grid column with its label, field name, a string getter and setter over a
 * WOSecurity, and functions that read from an InputInfoViewModel whether the column is enabled and
 * its scan-times count.
 */
namespace CYVIVO.Wpf.MES.Security.V2.Models {
    using DevExpress.Xpf.Grid;
    using CYVIVO.MES.Securitys;
    using CYVIVO.MES.WOSecuritys;
    using System;

    public class ColumnMetadata {
        public CellColumn Column { get; set; }
        public string Label{ get; set; }
        public string FieldName{ get; set; }
        public Func<WOSecurity, string> Getter{ get; set; }
        public Action<WOSecurity, string> Setter { get; set; }
        public Func<InputInfoViewModel, bool> EnabledGetter{ get; set; }
        public Func<InputInfoViewModel, int> ScanTimesGetter{ get; set; }
    }
}
