/*
 * Reads route nodes through Query<ProcessTechRouteNode>() in five ways: by node id, by a list of
 * ids, by route with an optional code search, by route minus excluded ids, and as a light
 * projection. The projection fills ProcessTechRouteNodeEx, a plain serializable class with no
 * entity wrapper, for callers that want every node's links from a single query.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.APS.ProcessTechRoutes
{
    /// <summary>
    /// 制程工艺路线节点控制器
    /// </summary>
    public class ProcessTechRouteNodeController : DomainController
    {
        #region 制程工艺路线节点（Tree样式）
        /// <summary>
        /// 获取制程工艺路线节点
        /// 点击制程路线，获取制程路线节点数据
        /// 封装成Tree样式
        /// </summary>
        public virtual EntityList<ProcessTechRouteNode> GetTechRouteString(PagingInfo pagingInfo, double keyword = 0)
        {
            // Without a filter the query covers nodes of every route; a keyword above 0 narrows it
            // to the node with that Id, so the default keyword 0 returns all nodes.
            var sql = Query<ProcessTechRouteNode>();
            if (keyword > 0)
                sql.Where(p => p.Id == keyword);
            return sql.ToList();
        }

        /// <summary>
        /// 更加制程路线节点序列获取制程路线节点
        /// </summary>
        /// <param name="techRouteNodeIds">制程工艺路线节点序列</param>
        /// <param name="elo">贪婪加载项</param>
        /// <returns>制程工艺路线节点序列</returns>
        public virtual EntityList<ProcessTechRouteNode> GetProcessTechRouteNodeList(List<double> techRouteNodeIds, EagerLoadOptions elo = null)
        {
            // SplitContains receives the id list and calls the lambda with the list it passes in;
            // each call runs one query with an Id-in-list condition and eager loads whatever elo
            // names.
            return techRouteNodeIds.SplitContains(tmpTechRouteNodeIds =>
            {
                return Query<ProcessTechRouteNode>().Where(p => tmpTechRouteNodeIds.Contains(p.Id)).ToList(null, elo);
            });
        }

        /// <summary>
        /// 根据制程路线Id获取制程路线节点
        /// </summary>
        /// <param name="processTechRouteId">制程路线Id</param>
        /// <param name="pageInfo">分页信息</param>
        /// <param name="keyWord">关键字</param>
        /// <returns>制程路线节点列表</returns>
        public virtual EntityList<ProcessTechRouteNode> GetTechRoute(double processTechRouteId, PagingInfo pageInfo = null, string keyWord = null)
        {
            // The query is always restricted to one route; a null or empty keyWord skips the Code
            // substring filter, and pageInfo is passed on to ToList as given, including null.
            var result = Query<ProcessTechRouteNode>().Where(p => p.ProcessTechRouteId == processTechRouteId);
            if (!string.IsNullOrEmpty(keyWord))
            {
                result = result.Where(p => p.Code.Contains(keyWord));
            }
            return result.ToList(pageInfo);
        }


        /// <summary>
        /// 排除的对象集
        /// </summary>
        /// <param name="processTechRouteId"></param>
        /// <param name="idsNotContained">排除的对象Id集合</param>
        /// <returns></returns>
        public virtual EntityList<ProcessTechRouteNode> GetTechRouteExceptNots(double processTechRouteId, List<double> idsNotContained)
        {
            // Returns nodes of the route whose Id is not in idsNotContained; an empty list
            // excludes nothing.
            var query = Query<ProcessTechRouteNode>().Where(p => p.ProcessTechRouteId == processTechRouteId
            && !idsNotContained.Contains(p.Id));
            return query.ToList();
        }

        /// <summary>
        /// 获取制程路线节点数据(不延迟加载，减少数据库访问量)
        /// </summary>
        /// <returns>制程路线节点列表</returns>
        public virtual List<ProcessTechRouteNodeEx> GetTechRouteEx()
        {
            // Only four columns are selected, and ToList<ProcessTechRouteNodeEx> turns the
            // anonymous rows into ProcessTechRouteNodeEx objects; no route filter is applied, so
            // nodes of every route come back.
            return Query<ProcessTechRouteNode>().Select(p => new
            {
                p.Id,
                p.ProcessTechId,
                p.NextRouteNodeId,
                p.ProcessTechRouteId,
            }).ToList<ProcessTechRouteNodeEx>(null).ToList();
        }

        #endregion
    }

    //点击制程路线关联一次查询所有录入的制程路线节点时使用方法
    /// <summary>
    /// 制程路线节点信息类,非继承与实体类，无任何关系
    /// <para>用于减少Iytet托管开销，因为实体类外面</para>
    /// <para>包装了一层实体类，使用起来比较慢。</para>
    /// </summary>
    [System.Serializable]
    public class ProcessTechRouteNodeEx
    {
        /// <summary>
        /// The fields carry the node id, its following node id, its ProcessTech and its route;
        /// NextRouteNodeId stays nullable as on the entity.
        /// </summary>
        public double Id { get; set; }
        public double? NextRouteNodeId { get; set; }
        public double ProcessTechId { get; set; }
        public double ProcessTechRouteId { get; set; }
        /// <summary>
        /// LevelNo is not among the columns GetTechRouteEx selects, so that method leaves it at the
        /// int default of 0.
        /// </summary>
        public int LevelNo { get; set; }
    }
}
