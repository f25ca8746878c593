/*
 * Holds one cached assignment result per row and gives a controller to replace, read or clear
 * those rows. Each row carries a required numeric ProductOrderId and a required string Value. Save
 * runs its delete and its insert in one transaction, so neither change is kept unless both
 * succeed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Data.Transaction;
using CYVIVO.Data;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.AdvancePlan.AssignProjects
{
    [Serializable]
    [RootEntity]
    [ObjectModel.Label("分配方案后的数据对象")]
    public class AssignCache : DataEntity
    {
        [Required]
        [ObjectModel.Label("编码")]
        public static readonly Property<double> ProductOrderIdProperty = P<AssignCache>.Register(e => e.ProductOrderId);
        public double ProductOrderId
        {
            get { return GetProperty(ProductOrderIdProperty); }
            set { SetProperty(ProductOrderIdProperty, value); }
        }

        [Required]
        [ObjectModel.Label("值")]
        public static readonly Property<string> VauleProperty = P<AssignCache>.Register(e => e.Value);
        public string Value
        {
            get { return GetProperty(VauleProperty); }
            set { SetProperty(VauleProperty, value); }
        }
    }

    class AssignCacheModelConfig : EntityConfig<AssignCache>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_ASSIGN_CACHE").MapAllProperties();
            // The Value column is given length MAX so long strings are not cut to the mapping's
            // default column length.
            Meta.Property(AssignCache.VauleProperty).ColumnMeta.HasLength("MAX");
        }
    }

    public class AssignCacheController : DomainController
    {
        public virtual void Save(List<double> delAssignId, EntityList<AssignCache> assignCacheModel)
        {
            using (var transactionScope = DbAccesserFactory.TransactionScope(ApsCoreEntityDataProvider.ConnectionStringName))
            {
                // Rows are matched on the entity Id, not on ProductOrderId, so callers must pass
                // row ids; an empty list deletes nothing.
                DB.Delete<AssignCache>().Where(p => delAssignId.Contains(p.Id)).Execute();
                RepositoryFactory.Save(assignCacheModel);
                // Complete must come after both steps; if either one throws, the scope is disposed
                // without completing and neither the delete nor the save is kept.
                transactionScope.Complete();
            }
        }

        public virtual EntityList<AssignCache> GetAssignCacheModelAll()
        {
            var query = Query<AssignCache>();
            return query.ToList();
        }

        public virtual void DelALL()
        {
            // Deletes every row with no filter and outside any transaction scope.
            DB.Delete<AssignCache>().Execute();
        }
    }
}
