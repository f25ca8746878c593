/*
 * Flags tasks whose earliest raw material date falls too close to production start. Only active
 * details that carry a raw material date are considered. Every active detail of a flagged task
 * becomes a RawMaterialDate exception that needs manual handling. The old value is the task start
 * time and the new value is the earliest raw material date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Core;

namespace CYVIVO.APS.Simulations.PlanValidates {
    /// <summary>
    /// 原材料日期变化
    /// </summary>
    public class RawMaterialDateStrategy : SuperStrategy {
        const ExceptionType exceptionType = ExceptionType.RawMaterialDate;

        public RawMaterialDateStrategy(Simulation simulation) {
            Sim = simulation;
        }

        #region 属性
        public Simulation Sim { protected get; set; }
        #endregion

        #region Validate

        /// <summary>
        /// 原材料日期变动校验算法
        /// </summary>
        /// <param name="tasks"></param>
        /// <returns></returns>
        public override List<TaskExceptionSingleViewModel> Validate(List<ProductionTask> tasks) {
            var exceptions = new List<TaskExceptionSingleViewModel>();
            // The Any check prevents Min from running on an empty set. A task is flagged when its
            // earliest raw material date is later than one day before ProductionStartTime. For
            // example, if production starts on day 10 at 08:00, the cutoff is day 9 at 08:00, so a
            // raw material date of day 9 at 12:00 is flagged.
            var prods = tasks.Where(y => y.ActiveDetails.Any(d => d.RawMaterialDate.HasValue) && y.ActiveDetails.Where(d => d.RawMaterialDate.HasValue).Min(x => x.RawMaterialDate) > y.ProductionStartTime.AddDays(-1))
                .ToList();
            foreach (var task in prods) {
                DateTime? minRawDate = task.ActiveDetails.Where(d => d.RawMaterialDate.HasValue).Min(x => x.RawMaterialDate);
                // The filter guarantees that minRawDate has a value here, so the MinValue fallback
                // is not reached.
                var newValue2 = minRawDate.HasValue ? minRawDate.Value : DateTime.MinValue;
                foreach (var dtl in task.ActiveDetails) {
                    // The message and OldValue use StartTime, while the filter above is based on
                    // ProductionStartTime.
                    var msg = "生产开始时间:{0}".L10nFormat(task.StartTime.ToLongFormat1());
                    var exceptionData = new TaskExceptionSingleViewModel(task, dtl) {
                        ExceptionType = ExceptionType.RawMaterialDate,
                        NewValue = newValue2,
                        OldValue = task.StartTime,
                        ExceptionDescribe = msg,
                        AutoProcess = false
                    };
                    exceptions.Add(exceptionData);
                }
            }
            return exceptions;
        }
        #endregion
    }
}
