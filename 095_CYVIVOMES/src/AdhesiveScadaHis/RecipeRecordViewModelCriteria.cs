/*
 * A filter for the feeder deviation history that holds only a date range. Fetch passes this
 * criteria to AdhesiveScadaHisController.GetRecipeRecord and returns its EntityList.
 */
using System;

namespace CYVIVO.MES.AdhesiveScadaHis
{
    using CYVIVO.Domain;
    using CYVIVO.ManagedProperty;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;

    [QueryEntity]
    [Label("上料机投料偏差历史记录查询")]
    [Serializable]
    public class RecipeRecordViewModelCriteria : Criteria
    {
        [Label("查询日期")]
        public static readonly Property<DateRange> QueryDateProperty = P<RecipeRecordViewModelCriteria>.Register(e => e.QueryDate);
        public DateRange QueryDate
        { 
            get { return GetProperty(QueryDateProperty); }
            set { SetProperty(QueryDateProperty, value); }
        }

        /// <summary>
        /// There is no machine filter here, so any narrowing beyond QueryDate is up to the
        /// controller. The controller instance is resolved anew on each fetch.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<AdhesiveScadaHisController>().GetRecipeRecord(this);
        }
    }
}
