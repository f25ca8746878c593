/*
 * Domain service that passes stock plan queries and existence checks straight to the injected
 * StockPlanDao.
 */
using CYVIVO.APS.Kitting.StockPlans.Models;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;

namespace CYVIVO.APS.Kitting.StockPlans
{
    /// <summary>
    /// 库存计划领域服务
    /// </summary>
    public class StockPlanService : DomainService
    {
        private readonly StockPlanDao _stockPlanDao;

        //构造函数
        public StockPlanService(StockPlanDao stockPlanDao)
        {
            _stockPlanDao = stockPlanDao;
        }

        //查询
        public virtual EntityList QueryDatas(StockPlanCriteria criteria)
        {
            return _stockPlanDao.QueryDatas(criteria);
        }

        //查询是否存在此库存计划，一个物料只可以有一个计划
        public virtual bool DoExistStockPlan(double id, double itemId, string itemExtProp)
        {
            return _stockPlanDao.DoExistStockPlan(id, itemId, itemExtProp);
        }
        
    }
}
