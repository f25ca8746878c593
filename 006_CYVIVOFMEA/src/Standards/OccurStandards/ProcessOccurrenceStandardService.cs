/*
 * Gives callers a domain-service entry point for process occurrence standards. The DAO is injected
 * through the constructor, and the query method hands its work to that DAO. The grade ordering of
 * the result is therefore decided entirely in the DAO.
 */
using System.Collections.Generic;
using CYVIVO.Core.Common.Service;
using CYVIVO.FMEA.Standards.OccurStandards;
using CYVIVO.Domain;

namespace CYVIVO.FMEA.Standards.OccurStandards
{
    /// <summary>
    /// 类ProcessOccurrenceStandard业务服务类。
    /// </summary>
    public class ProcessOccurrenceStandardService : DomainService
    {
        /// <summary>
        /// 构造一个ProcessOccurrenceStandardService实例.
        /// </summary>
        public ProcessOccurrenceStandardService(ProcessOccurrenceStandardDao processOccurrenceStandardDao) : base()
        {
            // The DAO is held for the service's lifetime; the query method relies on it being set
            // here.
            _processOccurrenceStandardDao = processOccurrenceStandardDao;
        }



        #region 自动生成属性及方法

        /// <summary>
        /// DAO实现类
        /// </summary>
        private readonly ProcessOccurrenceStandardDao _processOccurrenceStandardDao;

    #region 查询操作

    /// <summary>
    /// 根据父类FMEA标准Id查询数据集。
    ///<method name="读取数据集" />
    ///<method name="标识" code="GetListByFmeaStandarId" />
    ///<method name="参数/fmeaStandardId" as="父类FMEA标准Id" />
    ///<method name="参数/sortInfo" as="排序信息" />
    ///<method name="参数/pagingInfo" as="分页信息" />
    /// </summary>
    public virtual EntityList<ProcessOccurrenceStandard> GetListByFmeaStandarId(double fmeaStandardId, IList<OrderInfo> sortInfo, PagingInfo pagingInfo)
    {
        // Passes all three arguments on unchanged and returns the DAO's list as it is, so the
        // filtering and ordering come from the DAO query.
        return _processOccurrenceStandardDao.GetListByFmeaStandarId(fmeaStandardId, sortInfo, pagingInfo);
    }
    #endregion
    #endregion
    }
}
