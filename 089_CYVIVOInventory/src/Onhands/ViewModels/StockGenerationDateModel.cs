/*
 * Defines a view-backed entity that lists each generation date found in StockSnapshotOnhand once.
 * GenerationDate is the display string, and SourceDate carries the same date as a DateTime so that
 * GetStockGenerationDates can filter on it.
 */
using CYVIVO.Domain;
using CYVIVO.Inventory.MonthlyBalances;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Domain.Query;

namespace CYVIVO.Inventory.Onhands.ViewModels
{
    [Serializable]
    [Label("期初账期")]
    [RootEntity]
    [DisplayMember("GenerationDate")]
    public class StockGenerationDateModel:Entity<double>
    {
        /// <summary>
        /// 期初账期
        /// </summary>
        [Label("期初账期")]
        public static readonly Property<String> GenerationDateProperty = P<StockGenerationDateModel>.Register(e => e.GenerationDate);
        /// <summary>
        /// 期初账期
        /// </summary>
        public String GenerationDate
        {
            get { return GetProperty(GenerationDateProperty); }
            set { SetProperty(GenerationDateProperty, value); }
        }

        /// <summary>
        /// 原始账期
        /// </summary>
        [Label("期初账期")]
        public static readonly Property<DateTime> SourceDateProperty = P<StockGenerationDateModel>.Register(e => e.SourceDate);
        /// <summary>
        ///原始账期
        /// </summary>
        public DateTime SourceDate
        {
            get { return GetProperty(SourceDateProperty); }
            set { SetProperty(SourceDateProperty, value); }
        }

        internal class StockGenerationDateModelConfig : EntityConfig<StockGenerationDateModel>
        {
            protected override void ConfigMeta()
            {
                // Rows are grouped by GenerationDate, and the largest snapshot id in each group
                // becomes the row id. For snapshot ids 5, 9 and 12 on one date, that date's row
                // gets id 12.
                Func<IQuery> queryFunc = 
                    () =>
                    DB.Query<StockSnapshotOnhand>("p")
                   .Select(p => new
                   {
                       id = p.Id.MAX(),
                       Generation_Date = p.GenerationDate,
                       Source_Date = p.GenerationDate
                   })
                   .GroupBy(p => new
                   {
                       GenerationDate = p.GenerationDate
                   })
                   .ToQuery();
                // MapView backs the entity with this query, and MapAllProperties maps its declared
                // properties onto the query's columns.
                Meta.MapView(queryFunc).MapAllProperties();
            }
        }

    }
}
