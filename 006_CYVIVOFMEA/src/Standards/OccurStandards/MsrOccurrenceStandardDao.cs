/*
 * Reads the frequency occurrence rows that belong to one parent FMEA standard, using the base
 * DAO's query builder, and returns them ordered by their grade.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Common.Dao;
using CYVIVO.FMEA.Standards.OccurStandards;
using CYVIVO.Domain;

namespace CYVIVO.FMEA.Standards.OccurStandards
{
    /// <summary>
    /// 类MsrOccurrenceStandard访问接口实现。
    /// </summary>
    public class MsrOccurrenceStandardDao : BaseDao<MsrOccurrenceStandard>
    {
    #region 自动生成属性及方法

    #region 查询操作

    /// <summary>
    /// 根据父类FMEA标准Id查询数据集
    ///<method name="读取数据集" />
    ///<method name="标识" code="GetListByFmeaStandarId" />
    ///<method name="参数/fmeaStandardId" as="父类FMEA标准Id" />
    ///<method name="参数/sortInfo" as="排序信息" />
    ///<method name="参数/pagingInfo" as="分页信息" />
    /// </summary>
    public virtual EntityList<MsrOccurrenceStandard> GetListByFmeaStandarId(double fmeaStandardId, IList<OrderInfo> sortInfo, PagingInfo pagingInfo)
    {
        // Matches rows whose parent id equals fmeaStandardId exactly and sorts them by Index in
        // descending order. The eager-load options ask for view properties in the same load. For
        // example, Index values 2, 7 and 4 come back as 7, 4, 2.
        return Query()
            .Where(c => (c.FmeaStandardId == fmeaStandardId))
            .OrderByDescending(c => c.Index)
            .ToList(null, new EagerLoadOptions()
                .LoadWithViewProperty());
    }

    #endregion
    #endregion
    }
}
