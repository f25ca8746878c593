/*
 * Provides the query entry point that ColorRecipeRecordCriteria.Fetch resolves from
 * AppRuntime.Service. GetColorRecipeRecords is virtual, takes the criteria and returns a newly
 * constructed EntityList.
 */
using CYVIVO.Domain;
using CYVIVO.Services;

namespace CYVIVO.MES.ColorRecipeRecords
{
    using E = ColorRecipeRecord;
    
    public class ColorRecipeRecordController : DomainController 
    {
        /// <summary>
        /// 查询实体列表
        /// </summary>
        /// <param name="criteria">查询条件</param>
        /// <returns>实体列表</returns>
        public virtual EntityList<E> GetColorRecipeRecords(ColorRecipeRecordCriteria criteria)
        {
            return new EntityList<E>();
        }
    }
}
