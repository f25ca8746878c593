/*
 * Defines an entity that reads print tasks from PRT_TASK through a SELECT mapping rather than a
 * table mapping. It exposes the task name, data type and ids, state, target IP and printer, who
 * printed and when, the report file location, template type, design type and inventory
 * organisation. IPrinterService returns this type from both GetPrintTask overloads.
 */
using System;

using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Print {
    /// <summary>
    /// 打印任务视图：不按库存组织隔离，打印客户端据此按 IP 或 Id 取任意库存组织的任务
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("打印任务视图")]
    [DisplayMember("Name")]
    public class PrintTaskView : DataEntity {

        [Label("名称")]
        public static readonly Property<string> NameProperty = P<PrintTaskView>.Register(e => e.Name);
        public string Name {
            get { return this.GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }

        [Label("数据类型")]
        public static readonly Property<string> DataTypeNameProperty = P<PrintTaskView>.Register(e => e.DataTypeName);
        public string DataTypeName {
            get { return this.GetProperty(DataTypeNameProperty); }
            set { this.SetProperty(DataTypeNameProperty, value); }
        }

        [Label("数据Id")]
        public static readonly Property<string> IdsProperty = P<PrintTaskView>.Register(e => e.Ids);
        /// <summary>
        /// A single string column; this class does not split or parse it.
        /// </summary>
        public string Ids {
            get { return this.GetProperty(IdsProperty); }
            set { this.SetProperty(IdsProperty, value); }
        }

        [Label("状态")]
        public static readonly Property<State> StateProperty = P<PrintTaskView>.Register(e => e.State);
        public State State {
            get { return this.GetProperty(StateProperty); }
            set { this.SetProperty(StateProperty, value); }
        }

        [Label("IP")]
        public static readonly Property<string> IpProperty = P<PrintTaskView>.Register(e => e.Ip);
        /// <summary>
        /// Stored as a plain string, with no format check here.
        /// </summary>
        public string Ip {
            get { return this.GetProperty(IpProperty); }
            set { this.SetProperty(IpProperty, value); }
        }

        [Label("打印机名称")]
        public static readonly Property<string> PrintNameProperty = P<PrintTaskView>.Register(e => e.PrintName);
        public string PrintName {
            get { return this.GetProperty(PrintNameProperty); }
            set { this.SetProperty(PrintNameProperty, value); }
        }

        [Label("打印人Id")]
        public static readonly Property<double> PrintByIdProperty = P<PrintTaskView>.Register(e => e.PrintById);
        /// <summary>
        /// Non-nullable, unlike InvOrgId, so it always reads a number.
        /// </summary>
        public double PrintById {
            get { return this.GetProperty(PrintByIdProperty); }
            set { this.SetProperty(PrintByIdProperty, value); }
        }

        [Label("打印时间")]
        public static readonly Property<DateTime> PrintDateProperty = P<PrintTaskView>.Register(e => e.PrintDate);
        /// <summary>
        /// Non-nullable DateTime, so there is no null state for a task that has not been printed.
        /// </summary>
        public DateTime PrintDate {
            get { return this.GetProperty(PrintDateProperty); }
            set { this.SetProperty(PrintDateProperty, value); }
        }

        [Label("报表文件路径")]
        public static readonly Property<string> FilePathProperty = P<PrintTaskView>.Register(e => e.FilePath);
        /// <summary>
        /// The path and the file name are kept in separate columns.
        /// </summary>
        public string FilePath {
            get { return this.GetProperty(FilePathProperty); }
            set { this.SetProperty(FilePathProperty, value); }
        }

        [Label("报表文件名")]
        public static readonly Property<string> FileNameProperty = P<PrintTaskView>.Register(e => e.FileName);
        public string FileName {
            get { return this.GetProperty(FileNameProperty); }
            set { this.SetProperty(FileNameProperty, value); }
        }

        [Label("打印模板类型")]
        public static readonly Property<string> PrintableTypeNameProperty = P<PrintTaskView>.Register(e => e.PrintableTypeName);
        public string PrintableTypeName {
            get { return this.GetProperty(PrintableTypeNameProperty); }
            set { this.SetProperty(PrintableTypeNameProperty, value); }
        }

        [Label("设计类型")]
        public static readonly Property<string> DesignTypeProperty = P<PrintTaskView>.Register(e => e.DesignType);
        public string DesignType {
            get { return this.GetProperty(DesignTypeProperty); }
            set { this.SetProperty(DesignTypeProperty, value); }
        }

        [Label("库存组织")]
        public static readonly Property<int?> InvOrgIdProperty = P<PrintTaskView>.Register(e => e.InvOrgId);
        /// <summary>
        /// A nullable int, while the other ids in this module are doubles. Queries on this entity
        /// are not filtered by it.
        /// </summary>
        public int? InvOrgId {
            get { return this.GetProperty(InvOrgIdProperty); }
            set { this.SetProperty(InvOrgIdProperty, value); }
        }
    }

    /// <summary>
    /// 映射到打印任务表（只读）
    /// </summary>
    class PrintTaskViewConfig : EntityConfig<PrintTaskView> {
        protected override void ConfigMeta() {
            // Maps against the columns returned by this query instead of a table, and
            // MapAllProperties binds every registered property to those columns.
            Meta.MapView("SELECT * FROM PRT_TASK").MapAllProperties();
        }
    }
}
