/*
 * Returns a page of manuscript files for a criteria object. Each filled criterion adds a Where
 * call, and ordering and paging come from the criteria. View properties are loaded eagerly. An
 * item criterion is first turned into a set of file ids through the detail rows.
 */
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.MES.Manuscriptfiles
{
    /// <summary>
    /// 稿件文件的查询
    /// </summary>
    public class ManuscriptfileController : DomainController
    {
        /// <summary>
        /// 按查询条件分页查询稿件文件：名称、OA流程号模糊匹配，下载状态相等，物料为明细中的物料
        /// </summary>
        /// <param name="criteria">查询条件</param>
        public virtual EntityList<Manuscriptfile> GetManuscriptfiles(ManuscriptfileCriteria criteria)
        {
            var query = Query<Manuscriptfile>();
            if (criteria.Name.IsNotEmpty())
            {
                query.Where(p => p.Name.Contains(criteria.Name));
            }
            if (criteria.OaProcessId.IsNotEmpty())
            {
                query.Where(p => p.OaProcessId.Contains(criteria.OaProcessId));
            }
            if (criteria.FileDownloadStatus.HasValue)
            {
                query.Where(p => p.FileDownloadStatus == criteria.FileDownloadStatus.Value);
            }
            if (criteria.ItemId.HasValue)
            {
                // Detail rows are loaded and their file ids de-duplicated in memory, e.g. two
                // details of one file for the item yield a single id.
                var itemId = criteria.ItemId.Value;
                var fileIds = Query<ManuscriptfileDetail>().Where(p => p.ItemId == itemId).ToList()
                    .Select(p => p.ManuscriptfileId).Distinct().ToList();
                // When no detail uses the item, an empty list is returned and the files are never
                // queried.
                if (fileIds.Count == 0) return new EntityList<Manuscriptfile>();
                query.Where(p => fileIds.Contains(p.Id));
            }
            query.OrderBy(criteria.OrderInfoList);
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
