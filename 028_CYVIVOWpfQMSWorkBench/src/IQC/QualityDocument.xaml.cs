/*
 * A panel of four document-type toggle buttons (SOP, spec, drawing, template) for the current
 * inspection bill. The input handler stores the bill id from an inspection task in sourceBillId. A
 * button click marks its entry as the only selected one. If a bill id is known, the click then
 * opens a ViewDocument dialog for that bill and document type. sourceBillId is the only state
 * shared between the input handler and the click handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using CYVIVO.Wpf.QMS.WorkBench.IQC;
using CYVIVO.Wpf.Common.Diagram;
using CYVIVO.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Wpf.Common;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.Standards;
using CYVIVO.Utils;
using CYVIVO.Domain.Validation;
using CYVIVO.IQC.IqcBills;
using CYVIVO.Services;
using CYVIVO.IQC;
using System.ComponentModel;
using CYVIVO.Items;
using DevExpress.Xpf.Charts;
using CYVIVO.Wpf.Common.Commands;
using CYVIVO.Logging;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using CYVIVO.Wpf.QMS.WorkBench.Common;
using CYVIVO.QMS.WorkBench.Common;
using CYVIVO.QMS.WorkBench;
using CYVIVO.View.Workbench;
using CYVIVO.View;
using CYVIVO.WorkBenchCommon;
using CYVIVO.WorkBenchCommon.Workbench.Tasks;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using CYVIVO.QMS;
using CYVIVO.Wpf.Common.Attachments;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Defects;
using CYVIVO.Core;
using System.Collections.ObjectModel;
using CYVIVO.Configuration;



namespace CYVIVO.Wpf.QMS.WorkBench.IQC
{
    [Category("高效作业")]

    public partial class QualityDocument : ComponentItem
    {
        /// <summary>
        /// Fixed at the four entries from CreateDocument; the buttons' Tag values point to these
        /// objects.
        /// </summary>
        private ObservableCollection<Document> DocumentList;
        private List<string> documents { get; set; } = new List<string>();
        private QualityDocumentInput input;
        /// <summary>
        /// Zero until a valid inspection task arrives; until then a click only changes the
        /// selection and opens nothing.
        /// </summary>
        private double sourceBillId;
        public QualityDocument()
        {
            this.InitializeComponent();
            DocumentList = new ObservableCollection<Document>();
            // Fills the list before it is bound, so the buttons exist once the constructor ends.
            CreateDocument();
            this.ctlDocList.ItemsSource = DocumentList;
            this.UseProperty<QualityDocumentProperty>();
            input = this.UseInput<QualityDocumentInput>();
            this.input.PropertyChanged += Input_PropertyChanged;//任务信息改变事件
        }
        /// <summary>
        /// 进料检验信息改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Input_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            QualityDocumentInput _input = sender as QualityDocumentInput;

            // A null task, a task of another type or a zero id (see below) returns early and keeps
            // the previous sourceBillId, so an earlier bill stays active.
            if (_input.TaskInfo == null) return;
            if (_input.TaskInfo.TaskType.Name != "检验任务")
                return;
            var _param = _input.TaskInfo.Parameter;
            //检验对象不能为空或空格
            if (_param.IsNullOrEmpty() || _param.IsNullOrWhiteSpace())
                throw new ValidationException("请检查工作任务：{0} 的参数".L10nFormat(_input.TaskInfo.Title));

            // The parameter must parse to a bill id; for example, "512" becomes 512.0.
            var _sourceBillId = _param.ConvertTo<double>();
            if (_sourceBillId == 0) return;

            sourceBillId = _sourceBillId;
        }

        /// <summary>
        /// Adds one entry for each StandardDocumentType shown, in display order, each with its
        /// label.
        /// </summary>
        private void CreateDocument()
        {
            this.DocumentList.Add(new Document()
            {
                TypeName = "作业指导书",
                DocType = StandardDocumentType.Sop
            });
            this.DocumentList.Add(new Document()
            {
                TypeName = "规格书",
                DocType = StandardDocumentType.Spec
            });
            this.DocumentList.Add(new Document()
            {
                TypeName = "图档",
                DocType = StandardDocumentType.Drawing
            });
            this.DocumentList.Add(new Document()
            {
                TypeName = "模板",
                DocType = StandardDocumentType.Templet
            });
        }

        private void docButton_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton toggleButton = sender as ToggleButton;
            Document doc = toggleButton.Tag as Document;
            StandardDocumentType docType = doc.DocType;
            // Entries are told apart by DocType, and each type appears once, so after this only
            // the clicked entry is selected.
            List<Document> where = DocumentList.Where<Document>((Func<Document, bool>)(p => p.DocType != doc.DocType)).ToList<Document>();
            where.ForEach((Action<Document>)(a => a.IsSelected = false));
            doc.IsSelected = true;

            // The selection change above happens even when no bill is known.
            if (sourceBillId == 0) return;
            ViewDocument viewDocument;
            try
            {
                // A constructor failure is logged with its message and then rethrown, so the click
                // handler still fails.
                viewDocument = new ViewDocument(sourceBillId, docType);
            }
            catch (Exception exception)
            {
                LogManager.Logger.Error(exception.Message);
                throw;
            }

            // A fresh Guid is used as the dialog key each time, so every click opens a new dialog.
            ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString(), viewDocument, (Action<IDialogContent>)(v =>
            {

                // The title is the word for "view" followed by the document type's enum label.
                // Clearing Commands removes the default dialog buttons.
                v.Title = "查看".L10N() + "{0}".L10nFormat(CYVIVO.Utils.EnumViewModel.EnumToLabel(docType));
                v.Commands.Clear();
                v.Width = 500.0;
                v.Height = 430.0;
            }));
        }
    }

    /// <summary>
    /// One row in the document-type list: a display label, the StandardDocumentType it requests and
    /// a selection flag, all kept in ObservableObject's store.
    /// </summary>
    public class Document : ObservableObject
    {
        public string TypeName
        {
            get
            {
                return this.GetProperty<string>("TypeName");
            }
            set
            {
                this.SetProperty<string>(value, "TypeName");
            }
        }

        public StandardDocumentType DocType
        {
            get
            {
                return this.GetProperty<StandardDocumentType>("DocType");
            }
            set
            {
                this.SetProperty<StandardDocumentType>(value, "DocType");
            }
        }

        public bool IsSelected
        {
            get
            {
                return this.GetProperty<bool>("IsSelected");
            }
            set
            {
                this.SetProperty<bool>(value, "IsSelected");
            }
        }
    }
}
