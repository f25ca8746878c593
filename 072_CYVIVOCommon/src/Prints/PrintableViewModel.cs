/*
 * Root view model exposing three string values, ReportName, Name and FileName, as registered
 * managed properties, with Name serving as the display member.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Common.Prints
{
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(PrintableViewModel.Name))]
    public class PrintableViewModel : ViewModel
    {
        /// <summary>
        /// Each static Property registered through P&lt;PrintableViewModel&gt;.Register backs its
        /// CLR wrapper, so reads and writes go through GetProperty and SetProperty instead of
        /// fields.
        /// </summary>
        [Label("报表名")]
        public static readonly Property<string> ReportNameProperty = P<PrintableViewModel>.Register(e => e.ReportName);
        public string ReportName { get { return GetProperty(ReportNameProperty); } set { this.SetProperty(ReportNameProperty, value); } }

        [Label("名称")]
        public static readonly Property<string> NameProperty = P<PrintableViewModel>.Register(e => e.Name);
        public string Name { get { return GetProperty(NameProperty); } set { this.SetProperty(NameProperty, value); } }

        [Label("文件名")]
        public static readonly Property<string> FileNameProperty = P<PrintableViewModel>.Register(e => e.FileName);
        public string FileName { get { return GetProperty(FileNameProperty); } set { this.SetProperty(FileNameProperty, value); } }
    }
}
