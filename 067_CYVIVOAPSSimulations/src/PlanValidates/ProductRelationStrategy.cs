/*
 * Validates the relation rule for each task through ProdTaskController.CheckRelationRule. When the
 * rule returns a message, every active detail of that task is reported as a ProductRelation
 * exception carrying that message, and these exceptions are never auto-processed. Only Validate is
 * overridden; the processing hooks are inherited from SuperStrategy.
 */
using System.Collections.Generic;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Schedulings;

namespace CYVIVO.APS.Simulations.PlanValidates{
    /// <summary> 工艺单组关系变化</summary>
    public class ProductRelationStrategy : SuperStrategy{
        const ExceptionType exceptionType = ExceptionType.ProductRelation;


        public ProductRelationStrategy(Simulation simulation){
            Sim = simulation;
        }

        #region 属性
        public Simulation Sim { protected get; set; }
        #endregion

        #region 校验

        /// <summary>
        /// 工艺单组关系变化校验算法
        /// </summary>
        /// <param name="tasks"></param>
        /// <returns></returns>
        public override List<TaskExceptionSingleViewModel> Validate(List<ProductionTask> tasks){
            var exceptions = new List<TaskExceptionSingleViewModel>();
            foreach (var task in tasks){
                // Any non-empty string counts as a broken rule, and that text is used as the
                // description for each detail of the task.
                var result = Sim.ProdTaskController.CheckRelationRule(task, new List<string>());
                if (result != ""){
                    //循环封装异常
                    foreach (var dtl in task.ActiveDetails){
                        var exceptionData = new TaskExceptionSingleViewModel(task, dtl){
                            ExceptionType = ExceptionType.ProductRelation,
                            ExceptionDescribe = result,
                            AutoProcess = false
                        };
                        exceptions.Add(exceptionData);
                    }
                }
            }
            return exceptions;
        }
        #endregion
    }
}
