/*
 * Domain service that answers WipWo criteria queries by delegating to an injected WipWoDao.
 */
using CYVIVO.APS.Kitting.WipMaterialRequirements.Daos;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;
namespace CYVIVO.APS.Kitting.WipMaterialRequirements
{
    /// <summary>
    /// 在制工单服务类
    /// </summary>
    public class WipWoService : DomainService
    {
        /// <summary>
        /// Set once in the constructor; a null DAO would make QueryDatas throw
        /// NullReferenceException.
        /// </summary>
        private readonly WipWoDao _wipWoDao;
        /// <summary>
        /// 在制工单服务类 构造函数
        /// </summary>
        /// <param name="wipWoDao">注入数据服务类</param>
        public WipWoService(WipWoDao wipWoDao)
        {
            _wipWoDao = wipWoDao;
        }

        /// <summary>
        /// 查询在制工单
        /// </summary>
        /// <param name="criteria">查询实体</param>
        /// <returns>查询结果</returns>
        public virtual EntityList QueryDatas(WipWoCriteria criteria)
        {
            // Passes the criteria through unchanged and returns the DAO's list as is; the method
            // is virtual, so subclasses may override it.
            return _wipWoDao.QueryDatas(criteria);
        }
    }
}
