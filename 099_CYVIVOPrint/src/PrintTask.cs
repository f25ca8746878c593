/*
 * Defines the stored print task entity, a root entity whose values live in registered managed
 * properties rather than backing fields. Each static Property field is registered against its
 * accessor, and the accessor reads and writes through GetProperty/SetProperty. A task holds what
 * to print (a data type name and an id list), where and how to print it (Ip, printer name, file
 * name and path, printable type name, design type), who printed it through an Employee reference,
 * and when. Required and MaxLength attributes set the validation limits, and PrintTaskConfig maps
 * the class to its table.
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

namespace CYVIVO.Print {
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("打印任务")]
    [DisplayMember("Name")]
    public class PrintTask : DataEntity, IStateEntity {
        
        /// <summary>
        /// Every new instance starts with PrintDate set to the local clock at construction time, so
        /// a caller that needs a different time must assign PrintDate afterwards.
        /// </summary>
        public PrintTask(){
        
             this.PrintDate = DateTime.Now;

        }

        #region 属性定义
        [Label("名称")]	        
        [Required]	       
        [MaxLength(80)]	       
        public static readonly Property<string> NameProperty = P<PrintTask>.Register(e => e.Name);
        public string Name { 
            get { return GetProperty<string>(NameProperty);}
            set { this.SetProperty(NameProperty, value);}
        }

        [Label("数据类型名称")]	        
        [Required]	       
        [MaxLength(240)]	       
        public static readonly Property<string> DataTypeNameProperty = P<PrintTask>.Register(e => e.DataTypeName);
        public string DataTypeName { 
            get { return GetProperty<string>(DataTypeNameProperty);}
            set { this.SetProperty(DataTypeNameProperty, value);}
        }

        [Label("Id集合（‘;’分割）")]	        
        [Required]	       
        [MaxLength(240)]	       
        public static readonly Property<string> IdsProperty = P<PrintTask>.Register(e => e.Ids);
        public string Ids { 
            get { return GetProperty<string>(IdsProperty);}
            set { this.SetProperty(IdsProperty, value);}
        }

        [Label("状态")]	        	       
        public static readonly Property<State> StateProperty = P<PrintTask>.Register(e => e.State);
        public State State { 
            get { return GetProperty<State>(StateProperty);}
            set { this.SetProperty(StateProperty, value);}
        }

        [Label("Ip")]	        
        [Required]	       
        [MaxLength(80)]	       
        public static readonly Property<string> IpProperty = P<PrintTask>.Register(e => e.Ip);
        public string Ip { 
            get { return GetProperty<string>(IpProperty);}
            set { this.SetProperty(IpProperty, value);}
        }

        [Label("打印机名称")]	        
        [Required]	       
        [MaxLength(80)]	       
        public static readonly Property<string> PrintNameProperty = P<PrintTask>.Register(e => e.PrintName);
        public string PrintName { 
            get { return GetProperty<string>(PrintNameProperty);}
            set { this.SetProperty(PrintNameProperty, value);}
        }

        [Label("打印人")]	        
        public static readonly IRefIdProperty PrintByIdProperty = P<PrintTask>.RegisterRefId(e => e.PrintById, ReferenceType.Default);
        public double PrintById { 
            get { return (double)GetRefId(PrintByIdProperty);}
            set { SetRefId(PrintByIdProperty, value);}
        }

        /// <summary>
        /// PrintBy is registered over PrintByIdProperty, so the entity and the id property describe
        /// the same reference.
        /// </summary>
        public static readonly RefEntityProperty<Employee> PrintByProperty = P<PrintTask>.RegisterRef<Employee>(e => e.PrintBy, PrintByIdProperty);
        public Employee PrintBy { 
            get { return GetRefEntity<Employee>(PrintByProperty);}
            set { SetRefEntity(PrintByProperty, value);}
        }

        [Label("打印时间")]	        	       
        public static readonly Property<DateTime> PrintDateProperty = P<PrintTask>.Register(e => e.PrintDate);
        public DateTime PrintDate { 
            get { return GetProperty<DateTime>(PrintDateProperty);}
            set { this.SetProperty(PrintDateProperty, value);}
        }

        [Label("文件路径")]	        
        [MaxLength(240)]	       
        public static readonly Property<string> FilePathProperty = P<PrintTask>.Register(e => e.FilePath);
        public string FilePath { 
            get { return GetProperty<string>(FilePathProperty);}
            set { this.SetProperty(FilePathProperty, value);}
        }

        [Label("文件名")]	        
        [Required]	       
        [MaxLength(80)]	       
        public static readonly Property<string> FileNameProperty = P<PrintTask>.Register(e => e.FileName);
        public string FileName { 
            get { return GetProperty<string>(FileNameProperty);}
            set { this.SetProperty(FileNameProperty, value);}
        }

        [Label("打印提供者类型名")]	        
        [Required]	       
        [MaxLength(240)]	       
        public static readonly Property<string> PrintableTypeNameProperty = P<PrintTask>.Register(e => e.PrintableTypeName);
        public string PrintableTypeName { 
            get { return GetProperty<string>(PrintableTypeNameProperty);}
            set { this.SetProperty(PrintableTypeNameProperty, value);}
        }

        [Label("设计类型")]	        
        [Required]	       
        [MaxLength(80)]	       
        public static readonly Property<string> DesignTypeProperty = P<PrintTask>.Register(e => e.DesignType);
        public string DesignType { 
            get { return GetProperty<string>(DesignTypeProperty);}
            set { this.SetProperty(DesignTypeProperty, value);}
        }

        #endregion

    }
}
