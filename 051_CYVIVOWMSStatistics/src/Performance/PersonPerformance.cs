/*
 * Holds one row of per-operator performance statistics: who worked, in which warehouse, under
 * which operation type, and the task, bill, quantity, weight, volume and working-time totals for
 * that row. Every value is kept through a static property descriptor registered with
 * P<PersonPerformance>.Register rather than a backing field. Each accessor reads or writes through
 * GetProperty or SetProperty keyed by that descriptor, so a descriptor and its property must stay
 * paired. The class attribute names PersonPerformanceCriteria as its query type, and the
 * identifier type is double.
 */
using CYVIVO.Domain;
using CYVIVO.Inventory.Task;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;
using CYVIVO.WMS.Statistics.Performance;
using System;
using CYVIVO;
using CYVIVO.MetaModel;
using System.Linq.Expressions;

namespace CYVIVO.WMS.Statistics.Performance
{
    /// <summary>
    /// 人员绩效统计
    /// </summary>
    [ConditionQueryType(typeof(PersonPerformanceCriteria))]
    [RootEntity]
    [Label("人员绩效统计")]
    [DisplayMember("Id")]
    [Serializable]
    public class PersonPerformance : Entity<double>
    {
        /// <summary>
        /// 操作员编码
        /// </summary>
        [Label("操作员")]
		public static readonly Property<string> EmployeeCodeProperty = P<PersonPerformance>.Register(e => e.EmployeeCode);
        /// <summary>
        /// Stored by the framework under EmployeeCodeProperty; renaming this property means
        /// updating the lambda in the Register call above so the two stay linked.
        /// </summary>
        public string EmployeeCode
        {
            get => GetProperty(EmployeeCodeProperty);
            set => SetProperty(EmployeeCodeProperty, value);
        }

        /// <summary>
        /// 操作员名称
        /// </summary>
        [Label("操作员")]
		public static readonly Property<string> EmployeeNameProperty = P<PersonPerformance>.Register(e => e.EmployeeName);
        public string EmployeeName
        {
            get => GetProperty(EmployeeNameProperty);
            set => SetProperty(EmployeeNameProperty, value);
        }

        /// <summary>
        /// 仓库编码
        /// </summary>
        [Label("仓库编码")]
		public static readonly Property<string> WarehouseCodeProperty = P<PersonPerformance>.Register(e => e.WarehouseCode);
        public string WarehouseCode
        {
            get => GetProperty(WarehouseCodeProperty);
            set => SetProperty(WarehouseCodeProperty, value);
        }

        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
		public static readonly Property<string> WarehouseNameProperty = P<PersonPerformance>.Register(e => e.WarehouseName);
        public string WarehouseName
        {
            get => GetProperty(WarehouseNameProperty);
            set => SetProperty(WarehouseNameProperty, value);
        }

        /// <summary>
        /// 操作类型
        /// </summary>
        [Label("操作类型")]
		public static readonly Property<OperationType> OperationTypeProperty = P<PersonPerformance>.Register(e => e.OperationType);
        /// <summary>
        /// Typed by the OperationType enum rather than free text, so a row's category is one of
        /// that enum's values.
        /// </summary>
        public OperationType OperationType
        {
            get => GetProperty(OperationTypeProperty);
            set => SetProperty(OperationTypeProperty, value);
        }

        /// <summary>
        /// 任务数
        /// </summary>
        [Label("任务数")]
		public static readonly Property<int> TaskQtyProperty = P<PersonPerformance>.Register(e => e.TaskQty);
        /// <summary>
        /// Tasks and task bills are counted separately: tasks here, task bills in BillQty below.
        /// </summary>
        public int TaskQty
        {
            get => GetProperty(TaskQtyProperty);
            set => SetProperty(TaskQtyProperty, value);
        }

        /// <summary>
        /// 任务单数
        /// </summary>
        [Label("任务单数")]
		public static readonly Property<int> BillQtyProperty = P<PersonPerformance>.Register(e => e.BillQty);
        public int BillQty
        {
            get => GetProperty(BillQtyProperty);
            set => SetProperty(BillQtyProperty, value);
        }

        /// <summary>
        /// 数量
        /// </summary>
        [Label("操作数量")]
		public static readonly Property<decimal> OperationQtyProperty = P<PersonPerformance>.Register(e => e.OperationQty);
        /// <summary>
        /// A non-nullable decimal total of operated quantity, unlike Weight, Volume and WorkTime,
        /// which are nullable and may have no value for a row.
        /// </summary>
        public decimal OperationQty
        {
            get => GetProperty(OperationQtyProperty);
            set => SetProperty(OperationQtyProperty, value);
        }

        /// <summary>
        /// 总重量
        /// </summary>
        [Label("总重量(kg)")]
		public static readonly Property<decimal?> WeightProperty = P<PersonPerformance>.Register(e => e.Weight);
        /// <summary>
        /// Labelled in kilograms, while Volume is in cubic metres and WorkTime in minutes according
        /// to their labels, so arithmetic across these fields must keep the units apart.
        /// </summary>
        public decimal? Weight
        {
            get => GetProperty(WeightProperty);
            set => SetProperty(WeightProperty, value);
        }

        /// <summary>
        /// 总体积
        /// </summary>
        [Label("总体积(m³)")]
		public static readonly Property<decimal?> VolumeProperty = P<PersonPerformance>.Register(e => e.Volume);
        public decimal? Volume
        {
            get => GetProperty(VolumeProperty);
            set => SetProperty(VolumeProperty, value);
        }

        /// <summary>
        /// 工作时长
        /// </summary>
        [Label("工作时长(min)")]
		public static readonly Property<decimal?> WorkTimeProperty = P<PersonPerformance>.Register(e => e.WorkTime);
        public decimal? WorkTime
        {
            get => GetProperty(WorkTimeProperty);
            set => SetProperty(WorkTimeProperty, value);
        }
    }
}
