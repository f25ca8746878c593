/*
 * A domain service that answers FmeaExpElementDetailCriteria queries by delegating to
 * FmeaExpElementDetailDao.
 */
namespace CYVIVO.FMEA.Experiences
{
    using CYVIVO.Core.Common.Service;
    using CYVIVO.Domain;
    using CYVIVO.Services;

	/// <summary>
	/// FMEA经验库聚焦元素明细
	/// </summary>
    public class FmeaExpElementDetailService : DomainService
    {
		#region 注入其它服务

		private readonly FmeaExpElementDetailDao _fmeaExpElementDetailDao;
		#endregion

		#region 构造方法

		/// <summary>
		/// 构造方法，有服务端自动解析服务进行注入
		/// </summary>
        public FmeaExpElementDetailService (FmeaExpElementDetailDao fmeaExpElementDetailDao)
        {
            // The server resolves the DAO and passes it in through this constructor; it is kept
            // for every later call.
            this._fmeaExpElementDetailDao = fmeaExpElementDetailDao;
        }
		#endregion

        /// <summary>
		/// 查询函数
		/// </summary>
	    /// <param name="criteria">查询参数</param>
        public virtual EntityList<FmeaExpElementDetail> GetList(FmeaExpElementDetailCriteria criteria)
        {
            // Passes the criteria through unchanged; filtering, ordering and paging are all done
            // in the DAO.
            return _fmeaExpElementDetailDao.GetList(criteria);
        }
    }
}
