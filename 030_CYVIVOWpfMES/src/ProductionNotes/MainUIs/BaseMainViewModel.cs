/*
 * Base view model for the production-note screens. It holds the chosen machine and process, each
 * as a reference id paired with a reference entity, and offers commands to return to the main view
 * and to enter numbers from an on-screen keyboard. Print checks the data first, then calls
 * GetPrintTemplate. GetPrintTemplate finds the template that the current process has set up for
 * the print type and downloads it. Print then passes the download to a report chosen by the
 * template's type, using the printer name from application settings. Process must be set before
 * printing, or a ValidationException is thrown.
 */
using System;
using System.Linq;
using System.Windows.Input;
using CYVIVO.Common;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.LES;
using CYVIVO.Packages;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech.Processs;
using CYVIVO.Tech.Processs.Enums;
using CYVIVO.Wpf.Common.Prints;
using CYVIVO.Wpf.MES.ProductionNotes.Commands;
using CYVIVO.ObjectModel;

namespace CYVIVO.Wpf.MES.ProductionNotes.MainUIs
{
    /// <summary>
    /// 主界面ViewModel
    /// </summary>
    [Serializable]
    [RootEntity]
    public class BaseMainViewModel : ViewModel
    {
        [Label("机台号")]
        public static readonly IRefIdProperty MachineIdProperty = P<BaseMainViewModel>.RegisterRefId(e => e.MachineId, ReferenceType.DomainReferenece);

        public double MachineId
        {
            get { return (double) GetRefId(MachineIdProperty); }
            set { SetRefId(MachineIdProperty, value); }
        }

        [Label("机台号")]
        public static readonly RefEntityProperty<WipResource> MachineProperty = P<BaseMainViewModel>.RegisterRef(e => e.Machine, MachineIdProperty);

        public WipResource Machine
        {
            get { return GetRefEntity<WipResource>(MachineProperty); }
            set { SetRefEntity(MachineProperty, value); }
        }

        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<BaseMainViewModel>.RegisterRefId(e => e.ProcessId, ReferenceType.DomainReferenece);

        public double ProcessId
        {
            get { return (double) GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }

        /// <summary>
        /// Registered against ProcessIdProperty; GetPrintTemplate reads this entity to find the
        /// print template.
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<BaseMainViewModel>.RegisterRef(e => e.Process, ProcessIdProperty);

        public Process Process
        {
            get { return GetRefEntity<Process>(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        #region init

        /// <summary>
        /// A new command instance is built on every read of this property.
        /// </summary>
        public ICommand ReturnMainViewCommand => new ReturnMainViewCommand();

        /// <summary>
        /// The callback gets the typed quantity and the command parameter, whose string form is
        /// looked up as a property name in this view model's PropertyContainer. A null parameter or
        /// an unknown name changes nothing; otherwise that property is set to the quantity.
        /// </summary>
        public ICommand NumericKeyboardCommand => new NumericKeyboardCommand((qty, para) =>
        {
            if (para == null)
                return;
            var p = PropertyContainer.Find(para.ToString());
            if (p != null)
                SetProperty(p, qty);
        });
        #endregion

        #region common

        /// <summary>
        /// Checks happen in order, each raising a ValidationException with a localized message: no
        /// Process, no template set up for this process and print type, and a setting whose
        /// template is empty. Item1 is the value DownloadPrintTemplate returns for the template id,
        /// and Item2 is the template entity.
        /// </summary>
        public virtual Tuple<string, PrintTemplate> GetPrintTemplate(ProcessPrintTypeEnum processPrintType, System.Collections.Generic.IEnumerable<object> datas)
        {
            var process = Process;
            if (process == null)
                throw new ValidationException("工序不能为空。".L10N());
            var processPrintTemplate = AppRuntime.Service.Resolve<ProcessController>().GetProcessPrintTemplate(process.Id, processPrintType);
            if (processPrintTemplate == null)
                throw new ValidationException("工序[{0}]没有配置[{1}]模板。".L10nFormat(process.Code, processPrintType.ToLabel()));
            var printTemplate = processPrintTemplate.PrintTemplate;
            if (printTemplate == null)
                throw new ValidationException(("工序[{0}]配置的[{1}]模板为空，请检查[模板设置]的模板是否被删除或者禁用。").L10nFormat(process.Code, processPrintType.ToLabel()));
            var template = AppRuntime.Service.Resolve<PrintsController>().DownloadPrintTemplate(printTemplate.Id);
            return new Tuple<string, PrintTemplate>(template, printTemplate);
        }

        /// <summary>
        /// page is passed as the copy count, cast to short.
        /// </summary>
        public virtual void Print(int page, ProcessPrintTypeEnum processPrintTypeEnum, IPrintable printable, System.Collections.Generic.IEnumerable<object> datas)
        {
            // Empty data, or any null element, is rejected before any template lookup or download
            // takes place.
            if (datas.Count() == 0 || datas.Any(p => p == null))
                throw new ValidationException("打印数据源异常，请到电脑端补打。".L10N());
            var result = GetPrintTemplate(processPrintTypeEnum, datas);
            var printTemplate = result.Item2;
            var template = result.Item1;
            var reportByExtension = ReportFactory.Current.GetReportByExtension(printTemplate.Type);
            // The downloaded template from Item1 goes in as filePath, and the data is supplied
            // through a lambda that returns the same sequence. The completion callback does
            // nothing.
            reportByExtension.Print(printable: printable, filePath: template, printerName: CYVIVO.Common.Properties.Settings.Default.PrinterName, datas: (() => datas), completeCallBack: delegate
            {
            }, copies: (short)page);
        }


        #endregion common
    }
}
