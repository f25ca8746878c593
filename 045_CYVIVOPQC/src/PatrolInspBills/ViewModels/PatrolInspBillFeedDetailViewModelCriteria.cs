/*
 * Holds the query conditions for feed-detail rows, a production notice id and a production lot,
 * and passes itself to the controller to load the matching list.
 */
namespace CYVIVO.PQC.PatrolInspBills.ViewModels
{
    using ObjectModel;
    using MetaModel;
    using Domain;
    using System;

    [Serializable]
    [QueryEntityAttribute]
    [Label("草丝巡检上料查询实体")]
    public class PatrolInspBillFeedDetailViewModelCriteria : Criteria
    {
        [Label("通知单号")]
        public static readonly Property<double> ProductionNoteIdProperty = P<PatrolInspBillFeedDetailViewModelCriteria>.Register(e => e.ProductionNoteId);
        /// <summary>
        /// Non-nullable, so the controller receives a number here even when no notice was chosen.
        /// </summary>
        public double ProductionNoteId
        {
            get
            {
                return GetProperty(ProductionNoteIdProperty);
            }
            set
            {
                this.SetProperty(ProductionNoteIdProperty, value);
            }
        }

        [Label("生产批次")]
        public static readonly Property<string> ProductLotProperty = P<PatrolInspBillFeedDetailViewModelCriteria>.Register(e => e.ProductLot);
        public string ProductLot
        {
            get
            {
                return GetProperty(ProductLotProperty);
            }
            set
            {
                this.SetProperty(ProductLotProperty, value);
            }
        }


        /// <summary>
        /// Resolves PatrolInspBillController from the service container on each call and hands over
        /// this criteria object, so the condition values reach the controller as set; how they
        /// filter is decided there.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<PatrolInspBillController>().GetFeedDetailList(this);
        }
    }
}
