/*
 * Turns the supply-demand relations gathered during a run into ForecastRelation entities and saves
 * them. TrimOutput stores the template, rebuilds the list and hands it to the DAO, so it must run
 * after assignment has filled SupplyDemandPool.
 */
using System;
using CYVIVO.APS.Common.Tools;
using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Interfaces;
using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Relations;
using CYVIVO.APS.Kitting.Forecasts;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Services;

namespace CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Impls
{
    [Serializable]
    public class DefaultForeOutput : IForecastOutput
    {
        protected ForecastAlgorithmDao _forecastAlgorithmDao;

        public EntityList<ForecastRelation> SupplyDemandRelationList { get; protected set; }
        protected ForecastTemplate _forecastTemplate { get; set; }

        //存储之前使用ID的生成器
        protected QuickGenerateIdHelper SaveIdHelper { get; set; }

        public DefaultForeOutput()
        {
            // The DAO is resolved from the application service container at construction.
            _forecastAlgorithmDao = AppRuntime.Service.Resolve<ForecastAlgorithmDao>();
            SaveIdHelper = new QuickGenerateIdHelper();
        }

        public virtual void TrimOutput(ForecastTemplate forecastTemplate)
        {
            _forecastTemplate = forecastTemplate;
            GenerateRelationList();
            _forecastAlgorithmDao.SaveAssignResult(SupplyDemandRelationList);
        }

        /// <summary>
        /// Builds a fresh list on each call from a copy of the pool's relations. ItemId comes from
        /// the supply's item, and UnitQty carries the demand's SaleOrderCoe as recorded in the
        /// pool.
        /// </summary>
        protected virtual void GenerateRelationList()
        {
            this.SupplyDemandRelationList = new EntityList<ForecastRelation>();
            var list = _forecastTemplate.SupplyDemandPool.GetRelationList();
            foreach (var item in list)
            {
                var relation = new ForecastRelation();
                relation.DemandId = item.DemandId;
                relation.SupplyId = item.SupplyId;
                relation.ItemId = item.SupplyItemId;
                relation.Qty = item.RelationQty;
                relation.UnitQty = item.UnitQty;
                this.SupplyDemandRelationList.Add(relation);
            }
        }
    }
}
