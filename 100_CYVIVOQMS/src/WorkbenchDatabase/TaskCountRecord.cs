/*
 * Defines a persisted root entity that stores one integer value for an inspector, a record type
 * and a calendar date, together with its table mapping. Each value goes through a static property
 * descriptor that the getter and setter hand to GetProperty or SetProperty. The inspector is held
 * twice: as a numeric reference id and as an Employee reference registered against that id.
 * TaskCountRecordConfig maps every registered property onto the QMS_TASK_COUNT_RECORD table.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;

namespace CYVIVO.QMS.WorkbenchDatabase {
    /// <summary>
    /// 操作单元任务统计记录
    /// </summary>
    [Serializable]
    [RootEntity]
    [CYVIVO.ObjectModel.Label("操作单元任务统计记录")]
    public class TaskCountRecord : DataEntity {
        [CYVIVO.ObjectModel.Label("年")]
        public static readonly Property<int> YearProperty = P<TaskCountRecord>.Register(e => e.Year);
        public int Year {
            get { return GetProperty(YearProperty); }
            set { SetProperty(YearProperty, value);	}
        }

        [CYVIVO.ObjectModel.Label("月")]
        public static readonly Property<int> MonthProperty = P<TaskCountRecord>.Register(e => e.Month);
        public int Month {
            get { return GetProperty(MonthProperty); }
            set { SetProperty(MonthProperty, value);	}
        }

        [CYVIVO.ObjectModel.Label("日")]
        public static readonly Property<int> DayProperty = P<TaskCountRecord>.Register(e => e.Day);
        public int Day {
            get { return GetProperty(DayProperty); }
            set { SetProperty(DayProperty, value);	}
        }

        /// <summary>
        /// The controller fills this from GregorianCalendar.GetWeekOfYear with
        /// CalendarWeekRule.FirstDay and Monday, so week 1 is whatever partial week holds January
        /// 1.
        /// </summary>
        [CYVIVO.ObjectModel.Label("周")]
        public static readonly Property<int> WeekProperty = P<TaskCountRecord>.Register(e => e.Week);
        public int Week {
            get { return GetProperty(WeekProperty); }
            set { SetProperty(WeekProperty, value);	}
        }

        /// <summary>
        /// The meaning depends on CountRecordType: either a number of tasks, or the composite score
        /// from CalculateScore, which lies between 0 and 100.
        /// </summary>
        [CYVIVO.ObjectModel.Label("总计")]
        public static readonly Property<int> TotalCountProperty = P<TaskCountRecord>.Register(e => e.TotalCount);
        public int TotalCount {
            get { return GetProperty(TotalCountProperty); }
            set { SetProperty(TotalCountProperty, value);	}
        }

        [CYVIVO.ObjectModel.Label("检验员")]
        public static readonly IRefIdProperty InspectorIdProperty = P<TaskCountRecord>.RegisterRefId(e => e.InspectorId);
        /// <summary>
        /// The reference id is exposed as a double, so GetRefId's result is cast on every read.
        /// </summary>
        public double InspectorId {
            get { return (double)GetRefId(InspectorIdProperty); }
            set { SetRefId(InspectorIdProperty, value);	}
        }

        /// <summary>
        /// Registered against InspectorIdProperty, so this Employee reference is tied to the same
        /// id that InspectorId reads and writes.
        /// </summary>
        public static readonly RefEntityProperty<Employee> InspectorProperty = P<TaskCountRecord>.RegisterRef(e => e.Inspector, InspectorIdProperty);
        public Employee Inspector {
            get { return GetRefEntity(InspectorProperty); }
            set { SetRefEntity(InspectorProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("操作单元任务统计记录类型")]
        public static readonly Property<TaskCountRecordType> CountRecordTypeProperty = P<TaskCountRecord>.Register(e => e.CountRecordType);
        public TaskCountRecordType CountRecordType {
            get { return GetProperty(CountRecordTypeProperty); }
            set { SetProperty(CountRecordTypeProperty, value);	}
        }
    }

    internal class TaskCountRecordConfig : CYVIVO.MetaModel.EntityConfig<TaskCountRecord> {
        protected override void ConfigMeta() {
            // MapAllProperties maps every property registered above, so a new registered property
            // also becomes part of the table mapping.
            Meta.MapTable("QMS_TASK_COUNT_RECORD").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
