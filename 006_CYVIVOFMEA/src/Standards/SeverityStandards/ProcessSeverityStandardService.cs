using System.Collections.Generic;
using CYVIVO.Core.Common.Service;
using CYVIVO.FMEA.Standards.SeverityStandards;
using CYVIVO.Domain;

namespace CYVIVO.FMEA.Standards.SeverityStandards
{
    /// <summary>
    /// 类ProcessSeverityStandard业务服务类。
    /// </summary>
    public class ProcessSeverityStandardService : DomainService
    {
        /// <summary>
        /// 构造一个ProcessSeverityStandardService实例.
        /// </summary>
        public ProcessSeverityStandardService(ProcessSeverityStandardDao processSeverityStandardDao) : base()
        {
            // The service keeps no state apart from this DAO.
            _processSeverityStandardDao = processSeverityStandardDao;
        }



        #region 自动生成属性及方法

        /// <summary>
        /// DAO实现类
        /// </summary>
        private readonly ProcessSeverityStandardDao _processSeverityStandardDao;

    #region 查询操作

    /// <summary>
    /// 根据父类FMEA标准Id查询数据集。
    ///<method name="读取数据集" />
    ///<method name="标识" code="GetListByFmeaStandarId" />
    ///<method name="参数/fmeaStandardId" as="父类FMEA标准Id" />
    ///<method name="参数/sortInfo" as="排序信息" />
    ///<method name="参数/pagingInfo" as="分页信息" />
    /// </summary>
    public virtual EntityList<ProcessSeverityStandard> GetListByFmeaStandarId(double fmeaStandardId, IList<OrderInfo> sortInfo, PagingInfo pagingInfo)
    {
        // Passes the call straight to the DAO, so the result depends entirely on the DAO query.
        return _processSeverityStandardDao.GetListByFmeaStandarId(fmeaStandardId, sortInfo, pagingInfo);
    }
    #endregion
    #endregion
    }
}
