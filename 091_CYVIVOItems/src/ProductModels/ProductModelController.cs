/*
 * Read-only lookups for product models, their working hours on a production line, and their
 * critical-component collection setting for a process, each built on Query<T>(). The single-entity
 * lookups return the first match or null. The model lookups by id, by key and the full list also
 * eager-load view properties, while the collection and line lookups load the entity alone. The
 * methods share no state and need no call order.
 */
using System;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.Items.ProductModels
{
    /// <summary>
    /// 产品机型控制器
    /// </summary>
    public class ProductModelController : DomainController
    {
        /// <summary>
        /// 按 Id 获取产品机型
        /// </summary>
        public virtual ProductModel GetProductModel(double id)
        {
            return Query<ProductModel>().Where(p => p.Id == id).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 取产品机型在工序上的关重件采集配置（采集的关重件类型），没有时返回 null
        /// </summary>
        public virtual CriticalComponentCollect GetCriticalComponentCollect(double productModelId, double processId)
        {
            return Query<CriticalComponentCollect>().Where(p => p.ProductModelId == productModelId && p.CollectProcessId == processId).FirstOrDefault();
        }

        /// <summary>
        /// 按编码（其次按名称）获取产品机型
        /// </summary>
        public virtual ProductModel GetProductModel(string key)
        {
            // A null, empty or whitespace-only key returns null without querying.
            if (string.IsNullOrWhiteSpace(key)) return null;
            var k = key.Trim();
            // Code is tried first and Name only when no code matches, so a key that is one model's
            // code and another model's name returns the code match.
            return Query<ProductModel>().Where(p => p.Code == k).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty())
                ?? Query<ProductModel>().Where(p => p.Name == k).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 全部产品机型（按编码排序）
        /// </summary>
        public virtual EntityList<ProductModel> GetProductModels()
        {
            return Query<ProductModel>().OrderBy(p => p.Code).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 产品机型在某产线上的工时；产线未单独维护时为 null
        /// </summary>
        public virtual ProductModelLine GetProductModelLine(double resourceId, double productModelId)
        {
            return Query<ProductModelLine>().Where(p => p.ResourceId == resourceId && p.ProductModelId == productModelId).FirstOrDefault();
        }
    }
}
