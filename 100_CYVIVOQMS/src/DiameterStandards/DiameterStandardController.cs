/*
 * Reads DiameterStandard records in three ways: a filtered, paged list driven by
 * DiameterStandardCriteria, and single-record lookups by product model with or without roll
 * length. Each query turns on eager loading of view properties before it runs, so the returned
 * entities carry those values.
 */
using System;
using System.Linq;
using CYVIVO.Common.Catalogs;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Services;

namespace CYVIVO.QMS.DiameterStandards
{
    public class DiameterStandardController : DomainController
    {
        public virtual EntityList<DiameterStandard> GetList(DiameterStandardCriteria criteria)
        {
            IEntityQueryer<DiameterStandard> q = this.Query<DiameterStandard>();

            // The filter applies only when a model fragment is given, and it matches by substring:
            // "A1" also finds "XA12".
            q.WhereIf(criteria.ProductModel.IsNotEmpty(), p => p.ProductModel.Contains(criteria.ProductModel));
            // CreateDate may be null. Each bound is applied on its own and is inclusive, so a
            // range with only a begin value keeps every record created at or after it.
            if (criteria.CreateDate != null)
            {
                q.WhereIf(criteria.CreateDate.BeginValue.HasValue, p => p.CreateDate >= criteria.CreateDate.BeginValue);
                q.WhereIf(criteria.CreateDate.EndValue.HasValue, p => p.CreateDate <= criteria.CreateDate.EndValue);

            }

            EagerLoadOptions eOptions = new EagerLoadOptions();
            eOptions.LoadWithViewProperty();

            // The paging settings of the criteria are passed to the query, so one call returns a
            // single page.
            return q.ToList(criteria.PagingInfo, eOptions);
        }

        public virtual DiameterStandard GetDiameterStandard(string productModel, decimal volumeLong)
        {
            IEntityQueryer<DiameterStandard> q = this.Query<DiameterStandard>();
            // Both values must match exactly; a roll length of 100 does not match a stored 100.5.
            q = q.Where(p =>  p.ProductModel == productModel && p.VolumeLong == volumeLong);        

            EagerLoadOptions eOptions = new EagerLoadOptions();
            eOptions.LoadWithViewProperty();

            // No ordering is set, so when several records share this key, this query does not fix
            // which one is returned.
            return q.FirstOrDefault(eOptions);
        }

        public virtual DiameterStandard GetDiameterStandard(string productModel)
        {
            // Matches on model alone, so for a model with several roll lengths any one of its
            // standards may come back.
            IEntityQueryer<DiameterStandard> q = this.Query<DiameterStandard>().Where(p => p.ProductModel == productModel);
   
            EagerLoadOptions eOptions = new EagerLoadOptions();
            eOptions.LoadWithViewProperty();

            return q.FirstOrDefault(eOptions);
        }
    }
}
