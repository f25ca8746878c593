/*
 * Declares two serializable data holders and a controller whose one method returns a sorted page
 * of product models. The optional filters are on code, name and product family.
 */
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.Interfaces;
using CYVIVO.Items;
using CYVIVO.MES.Programfiles;
using CYVIVO.MES.Securitys;
using System;
using System.Linq.Expressions;
using System.Transactions;

using CYVIVO.Common;
using CYVIVO.Equipments;
using CYVIVO.Resources;
using CYVIVO.Commom;
using CYVIVO.ManagedProperty;
using CYVIVO.Util;
namespace CYVIVO.MES.RegisterInfos
{
    [Serializable]
    public class QueryData
    {
        public string FilterString { get; set; }
    }
    [Serializable]
    public class ItemAndModelData
    {
        public string code { get; set; }
        public string name { get; set; }

        public string SPECIFICATION_MODEL { get; set; }
        public string PRODUCT_MODEL_name { get; set; }
        public string UDI_MODEL_name { get; set; }
    }
    public class ProductModelExController : DomainController, IProductModelExService
    {
        /// <summary>
        /// The criteria arrive as a generic argument and are cast with "as". Any type other than
        /// ProductModelCriteria, or null, becomes null and leads to ArgumentNullException. For
        /// example, a criteria with Name "A" and ProductFamilyId 0 filters only on names containing
        /// "A".
        /// </summary>
        public Object GetProductModelPage<TCriteria>(TCriteria instanceCriteria)
        {
            var criteria = instanceCriteria as ProductModelCriteria;
            if (criteria == null)
                throw new ArgumentNullException("criteria");
            var query = this.Query<ProductModel>();


            // Empty code or name values add no condition, so a criteria with nothing filled in
            // returns every product model page by page.
            if (criteria.Code.IsNotEmpty())
                query.Where(e => e.Code.Contains(criteria.Code));

            if (criteria.Name.IsNotEmpty())
                query.Where(e => e.Name.Contains(criteria.Name));
            // The family filter applies only for Ids above zero, so 0 or a negative value means
            // "any family".
            if (criteria.ProductFamilyId > 0)
                query.Where(e => e.ProductFamilyId == criteria.ProductFamilyId);
            // Sort order and page come from the criteria, and the view properties are loaded
            // eagerly with the page.
            var result = query.OrderBy(criteria.OrderInfoList)
             .ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            return result;
        }

    }
}
