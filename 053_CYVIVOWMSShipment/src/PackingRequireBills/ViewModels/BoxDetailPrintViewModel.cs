/*
 * Backs the dialog for printing box details. It offers an all-or-part choice, a start and end box
 * number, and a printer name. The printer name is preset from the saved application settings when
 * the object is constructed. Each value is a registered managed property, read and written through
 * GetProperty and SetProperty.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Common.Properties;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.PackingRequireBills.ViewModels
{
    /// <summary>
    /// 装箱明细打印视图
    /// </summary>
    [Serializable, RootEntity]
    [Label("装箱明细打印")]
    public class BoxDetailPrintViewModel : ViewModel
    {
        /// <summary>
        /// Seeds Printer from Settings.Default.PrinterName at construction, so a later change to
        /// that setting does not reach an existing instance.
        /// </summary>
        public BoxDetailPrintViewModel()
        {
            Printer = Settings.Default.PrinterName;
        }

        /// <summary>
        /// 全部打印
        /// </summary>
        [Label("全部打印")]
        public static readonly Property<Boolean> IsAllProperty =
            P<BoxDetailPrintViewModel>.Register<Boolean>(e => e.IsAll);
        /// <summary>
        /// IsAll and IsPart are stored independently; this class does not enforce that only one of
        /// them is set.
        /// </summary>
        public Boolean IsAll
        {
            get
            {
                return GetProperty(IsAllProperty);
            }
            set
            {
                SetProperty(IsAllProperty, value);
            }
        }

        /// <summary>
        /// 部分打印
        /// </summary>
        [Label("部分打印")]
        public static readonly Property<Boolean> IsPartProperty =
            P<BoxDetailPrintViewModel>.Register<Boolean>(e => e.IsPart);
        public Boolean IsPart
        {
            get
            {
                return GetProperty(IsPartProperty);
            }
            set
            {
                SetProperty(IsPartProperty, value);
            }
        }

        /// <summary>
        /// 装箱明细开始编号
        /// </summary>
        [Label("箱编号:")]
        public static readonly Property<Nullable<int>> StartIndexProperty =
            P<BoxDetailPrintViewModel>.Register<Nullable<int>>(e => e.StartIndex);
        /// <summary>
        /// StartIndex and EndIndex are nullable and stay null until a value is entered. Nothing
        /// here checks that StartIndex is not greater than EndIndex; for example, 5 and 3 are both
        /// stored as given.
        /// </summary>
        public Nullable<int> StartIndex
        {
            get
            {
                return GetProperty(StartIndexProperty);
            }
            set
            {
                SetProperty(StartIndexProperty, value);
            }
        }

        /// <summary>
        /// 装箱明细结束编号
        /// </summary>
        [Label("至")]
        public static readonly Property<Nullable<int>> EndIndexProperty =
            P<BoxDetailPrintViewModel>.Register<Nullable<int>>(e => e.EndIndex);
        public Nullable<int> EndIndex
        {
            get
            {
                return GetProperty(EndIndexProperty);
            }
            set
            {
                SetProperty(EndIndexProperty, value);
            }
        }

        /// <summary>
        /// 打印机名
        /// </summary>
        [Label("打印机")]
        public static readonly Property<String> PrinterProperty =
            P<BoxDetailPrintViewModel>.Register<String>(e => e.Printer);
        /// <summary>
        /// Holds whatever name was preset or entered; an empty setting leaves it empty, and the
        /// name is not checked against installed printers.
        /// </summary>
        public String Printer
        {
            get
            {
                return GetProperty(PrinterProperty);
            }
            set
            {
                SetProperty(PrinterProperty, value);
            }
        }
    }
}
