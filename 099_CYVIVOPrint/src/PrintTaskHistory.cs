/*
 * Defines the print history entity, a root entity with the same fields as PrintTask except State,
 * plus ActualPrintDate, IsReprint and ReprintCount. Values live in managed properties: each static
 * Property field is registered against its accessor, and the accessors read and write through
 * GetProperty/SetProperty. Required, MaxLength and MinValue attributes set the validation limits,
 * and PrintTaskHistoryConfig maps the class to its own table. Unlike PrintTask, it does not
 * declare IStateEntity.
 */
using System;

using Newtonsoft.Json;

using CYVIVO;
using CYVIVO.Common.Employees;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Resources;

namespace CYVIVO.Print
{
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("打印任务记录")]
    [DisplayMember("Name")]
    public class PrintTaskHistory : DataEntity
    {

        /// <summary>
        /// Only ActualPrintDate gets the local clock at construction time. PrintDate is not set
        /// here and holds whatever the property store returns until a caller assigns it.
        /// </summary>
        public PrintTaskHistory()
        {

            this.ActualPrintDate = DateTime.Now;

        }

        #region 属性定义
        [Label("名称")]
        [Required]
        [MaxLength(80)]
        public static readonly Property<string> NameProperty = P<PrintTaskHistory>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty<string>(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }

        [Label("实体类型名称")]
        [Required]
        [MaxLength(240)]
        public static readonly Property<string> DataTypeNameProperty = P<PrintTaskHistory>.Register(e => e.DataTypeName);
        public string DataTypeName
        {
            get { return GetProperty<string>(DataTypeNameProperty); }
            set { this.SetProperty(DataTypeNameProperty, value); }
        }

        [Label("Id集合（‘;’分割）")]
        [Required]
        [MaxLength(2000)]
        public static readonly Property<string> IdsProperty = P<PrintTaskHistory>.Register(e => e.Ids);
        public string Ids
        {
            get { return GetProperty<string>(IdsProperty); }
            set { this.SetProperty(IdsProperty, value); }
        }

        [Label("Ip")]
        [Required]
        [MaxLength(80)]
        public static readonly Property<string> IpProperty = P<PrintTaskHistory>.Register(e => e.Ip);
        public string Ip
        {
            get { return GetProperty<string>(IpProperty); }
            set { this.SetProperty(IpProperty, value); }
        }

        [Label("打印机名称")]
        [Required]
        [MaxLength(80)]
        public static readonly Property<string> PrintNameProperty = P<PrintTaskHistory>.Register(e => e.PrintName);
        public string PrintName
        {
            get { return GetProperty<string>(PrintNameProperty); }
            set { this.SetProperty(PrintNameProperty, value); }
        }

        [Label("打印人")]
        public static readonly IRefIdProperty PrintByIdProperty = P<PrintTaskHistory>.RegisterRefId(e => e.PrintById, ReferenceType.Default);
        public double PrintById
        {
            get { return (double)GetRefId(PrintByIdProperty); }
            set { SetRefId(PrintByIdProperty, value); }
        }

        public static readonly RefEntityProperty<Employee> PrintByProperty = P<PrintTaskHistory>.RegisterRef<Employee>(e => e.PrintBy, PrintByIdProperty);
        public Employee PrintBy
        {
            get { return GetRefEntity<Employee>(PrintByProperty); }
            set { SetRefEntity(PrintByProperty, value); }
        }

        [Label("打印时间")]
        public static readonly Property<DateTime> PrintDateProperty = P<PrintTaskHistory>.Register(e => e.PrintDate);
        public DateTime PrintDate
        {
            get { return GetProperty<DateTime>(PrintDateProperty); }
            set { this.SetProperty(PrintDateProperty, value); }
        }

        [Label("实际打印时间")]
        public static readonly Property<DateTime> ActualPrintDateProperty = P<PrintTaskHistory>.Register(e => e.ActualPrintDate);
        public DateTime ActualPrintDate
        {
            get { return GetProperty<DateTime>(ActualPrintDateProperty); }
            set { this.SetProperty(ActualPrintDateProperty, value); }
        }

        [Label("是否重打")]
        public static readonly Property<bool> IsReprintProperty = P<PrintTaskHistory>.Register(e => e.IsReprint);
        public bool IsReprint
        {
            get { return GetProperty<bool>(IsReprintProperty); }
            set { this.SetProperty(IsReprintProperty, value); }
        }

        [Label("重打次数")]
        [MinValue(0)]
        public static readonly Property<int> ReprintCountProperty = P<PrintTaskHistory>.Register(e => e.ReprintCount);
        public int ReprintCount
        {
            get { return GetProperty<int>(ReprintCountProperty); }
            set { this.SetProperty(ReprintCountProperty, value); }
        }

        [Label("文件名")]
        [Required]
        [MaxLength(80)]
        public static readonly Property<string> FileNameProperty = P<PrintTaskHistory>.Register(e => e.FileName);
        public string FileName
        {
            get { return GetProperty<string>(FileNameProperty); }
            set { this.SetProperty(FileNameProperty, value); }
        }

        [Label("打印提供者类型名")]
        [Required]
        [MaxLength(240)]
        public static readonly Property<string> PrintableTypeNameProperty = P<PrintTaskHistory>.Register(e => e.PrintableTypeName);
        public string PrintableTypeName
        {
            get { return GetProperty<string>(PrintableTypeNameProperty); }
            set { this.SetProperty(PrintableTypeNameProperty, value); }
        }

        [Label("设计类型")]
        [Required]
        [MaxLength(80)]
        public static readonly Property<string> DesignTypeProperty = P<PrintTaskHistory>.Register(e => e.DesignType);
        public string DesignType
        {
            get { return GetProperty<string>(DesignTypeProperty); }
            set { this.SetProperty(DesignTypeProperty, value); }
        }

        [Label("文件路径")]
        [MaxLength(240)]
        public static readonly Property<string> FilePathProperty = P<PrintTaskHistory>.Register(e => e.FilePath);
        public string FilePath
        {
            get { return GetProperty<string>(FilePathProperty); }
            set { this.SetProperty(FilePathProperty, value); }
        }
        #endregion

    }
}
