/*
 * Flags tasks that end after their promised delivery. A task is considered only if at least one
 * active detail is final, meaning it has no next tech order. Each active detail of a flagged task
 * becomes a PromiseDelivery exception that needs manual handling. The old value is the task end
 * time and the new value is the latest promised delivery among the final details.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Core;

namespace CYVIVO.APS.Simulations.PlanValidates {
    public class PromiseDeliveryStrategy : SuperStrategy {
        const ExceptionType exceptionType = ExceptionType.PromiseDelivery;

        public PromiseDeliveryStrategy(Simulation simulation) {
            Sim = simulation;
        }

        #region 属性

        public Simulation Sim { protected get; set; }

        #endregion

        #region Validate

        /// <summary>
        /// 工厂交期变动校验算法
        /// </summary>
        /// <param name="tasks"></param>
        /// <returns></returns>
        public override List<TaskExceptionSingleViewModel> Validate(List<ProductionTask> tasks) {
            var exceptions = new List<TaskExceptionSingleViewModel>();
            // The filter compares the task-level PromiseDelivery with EndTime, while the reported
            // new value comes from the detail-level dates.
            var prods = tasks.Where(y =>
                y.ActiveDetails.Any(x => x.NextProceTechOrderID == null) && y.PromiseDelivery < y.EndTime)
                .ToList();
            foreach (var task in prods) {
                // Max cannot run on an empty set here, because the filter already guarantees at
                // least one final detail.
                var newValue = task.ActiveDetails.Where(d => d.NextProceTechOrderID == null)
                    .Max(x => x.PromiseDelivery);
                foreach (var dtl in task.ActiveDetails) {
                    // The message depends only on the task, so every detail of the task gets the
                    // same text.
                    var msg = "工厂交期:{0}".L10nFormat(task.EndTime.ToLongFormat1());
                    var exceptionData = new TaskExceptionSingleViewModel(task, dtl) {
                        ExceptionType = ExceptionType.PromiseDelivery,
                        NewValue = newValue,
                        OldValue = task.EndTime,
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
