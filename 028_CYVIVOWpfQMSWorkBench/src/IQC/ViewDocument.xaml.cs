/*
 * Dialog content that lists document files as toggle buttons. A click marks one file as selected
 * and opens it through DownloadCommand, using the attachment download URL from the client
 * configuration. DocumentList is bound to ctlDoc in the two-argument constructor. That constructor
 * is the one QualityDocument calls.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using CYVIVO.Utils;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.Standards;
using CYVIVO.Wpf.Common.Diagram;
using CYVIVO.Wpf.Common;
using CYVIVO.Configuration;
using CYVIVO.Core;
using CYVIVO.Wpf.Common.Attachments;
using CYVIVO.QMS.WorkBench;
using CYVIVO.IQC;
using System.Collections.ObjectModel;
using CYVIVO.Services;
using System.ComponentModel;
using CYVIVO.QMS.WorkBench.Common;
using CYVIVO.Items;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Resources.Enterprises;
using DevExpress.Xpf.Charts;
using DevExpress.Xpf.Core;
using CYVIVO.Wpf.QMS.WorkBench.Common;
using System.Windows.Threading;
using CYVIVO.WorkBenchChartBase.Commons;
using CYVIVO.WorkBenchChartBase;
using CYVIVO.WorkBenchChartBase.ViewModels;
using CYVIVO.Wpf.Common.Commands;
using CYVIVO.Wpf.QMS.WorkBench.IQC;




namespace CYVIVO.Wpf.QMS.WorkBench.IQC
{
    [Category("高效作业")]
    public partial class ViewDocument : ComponentItem
    {
        /// <summary>
        /// Bound to ctlDoc, so entries added later show up as buttons without rebinding.
        /// </summary>
        private ObservableCollection<ViewDocs> DocumentList;

        public ViewDocument()
        {

        }
        /// <summary>
        /// Only this constructor loads the XAML, creates and binds DocumentList and registers
        /// ViewDocumentProperty.
        /// </summary>
        public ViewDocument(double sourceBillId, StandardDocumentType docType)
        {
            this.InitializeComponent();
            this.DocumentList = new ObservableCollection<ViewDocs>();
            this.ctlDoc.ItemsSource = DocumentList;
            this.UseProperty<ViewDocumentProperty>();
        }
        private void btnDoc_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton toggleButton = sender as ToggleButton;
            ViewDocs doc = toggleButton.Tag as ViewDocs;
            // Entries are told apart by FileId, so entries that share a FileId stay selected
            // together.
            List<ViewDocs> where = DocumentList.Where(p => p.FileId != doc.FileId).ToList();
            where.ForEach(a => a.IsSelected = false);
            doc.IsSelected = true;
            // The file is opened from the configured client.attachmentDownloadUrl base and the
            // entry's FilePath, with null passed as the third argument.
            DownloadCommand.OpenFile(AppConfigExtension.Get(AppRuntime.Config, "client.attachmentDownloadUrl"), doc.FilePath, null);
        }
    }

    /// <summary>
    /// One listed file: a title, its id, name and path, and a selection flag, all kept in
    /// ObservableObject's store.
    /// </summary>
    public class ViewDocs : ObservableObject
    {
        public string Title
        {
            get
            {
                return GetProperty<string>("Title");
            }
            set
            {
                SetProperty(value, "Title");
            }
        }

        public double FileId
        {
            get
            {
                return GetProperty<double>("FileId");
            }
            set
            {
                SetProperty(value, "FileId");
            }
        }

        public string FileName
        {
            get
            {
                return GetProperty<string>("FileName");
            }
            set
            {
                SetProperty(value, "FileName");
            }
        }

        public string FilePath
        {
            get
            {
                return GetProperty<string>("FilePath");
            }
            set
            {
                SetProperty(value, "FilePath");
            }
        }

        public bool IsSelected
        {
            get
            {
                return GetProperty<bool>("IsSelected");
            }
            set
            {
                SetProperty(value, "IsSelected");
            }
        }
    }
}
