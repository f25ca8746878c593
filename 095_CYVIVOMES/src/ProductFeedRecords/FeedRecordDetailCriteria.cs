/*
 * Holds the filter values for listing feed record lines: production note id, curvature, stock lot,
 * production lot and a flat flag. The criteria object is itself the query. When it is fetched,
 * Fetch hands it to ProductFeedRecordController.GetList, which returns the EntityList.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.MES.ProductionNotes.Enum;
namespace CYVIVO.MES.ProductFeedRecords
{

    /// <summary>
    /// 生产通知单上料明细查询视图 查询实体(QueryEntity)
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("生产通知单上料明细查询视图查询实体")]
    public class FeedRecordDetailCriteria : Criteria
    {
        /// <summary>
        /// Non-nullable double, so this filter always carries a number and cannot be left null.
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<Double> ProductionNoteIdProperty = P<FeedRecordDetailCriteria>.Register(e => e.ProductionNoteId);
        public double ProductionNoteId
        {
            get { return GetProperty(ProductionNoteIdProperty); }
            set { this.SetProperty(ProductionNoteIdProperty, value); }
        }
        [Label("曲度")]
        public static readonly Property<BatchCurvature?> BatchCurvatureProperty = P<FeedRecordDetailCriteria>.Register(e => e.BatchCurvature);
        public BatchCurvature? BatchCurvature
        {
            get { return GetProperty(BatchCurvatureProperty); }
            set { this.SetProperty(BatchCurvatureProperty, value); }
        }
        [Label("库存批次")]
        public static readonly Property<string> LotNoProperty = P<FeedRecordDetailCriteria>.Register(e => e.LotNo);
        public string LotNo
        {
            get { return GetProperty(LotNoProperty); }
            set { this.SetProperty(LotNoProperty, value); }
        }
        [Label("生产批次")]
        public static readonly Property<string> ProductLotProperty = P<FeedRecordDetailCriteria>.Register(e => e.ProductLot);
        public string ProductLot
        {
            get { return GetProperty(ProductLotProperty); }
            set { this.SetProperty(ProductLotProperty, value); }
        }
        /// <summary>
        /// Non-nullable bool, so the flag is always either true or false when the criteria is
        /// passed on.
        /// </summary>
        [Label("是否直丝")]
		public static readonly Property<bool> IsFlatProperty = P<FeedRecordDetailCriteria>.Register(e => e.IsFlat);
		public bool IsFlat
		{
			get { return  GetProperty(IsFlatProperty); }
			set {    SetProperty(IsFlatProperty,  value); }
        }

         /// <summary>
         /// Resolves the controller from the application's service container through
         /// IServiceResolver on each fetch. It passes this criteria instance, so the controller
         /// reads the filter values straight from it.
         /// </summary>
         protected override EntityList Fetch()
         {
             return ((IServiceResolver)AppRuntime.Service).Resolve<ProductFeedRecordController>().GetList(this);
         }
    }
}
