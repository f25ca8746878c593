/*
 * Generic repository base for APS entities; its DataProvider attribute ties this repository type
 * to ApsCoreEntityDataProvider, and so to the "APS" connection.
 */
using CYVIVO.Resources.Enterprises;
using CYVIVO.APS.Common.Calendars;
using CYVIVO.Items.Units;

namespace CYVIVO.APS.Scheduling
{
    using CYVIVO;
    using CYVIVO.ManagedProperty;
    using CYVIVO.Domain;
    using CYVIVO.Domain.ORM;

    /// <summary>
    /// ApsCoreEntityRepository的NEW对象仓库类
    /// </summary>
    [DataProvider(typeof(ApsCoreEntityDataProvider))]
    public class ApsCoreEntityRepository<T> : EntityRepository<T>
        where T : Entity
    {
        #region 构造函数
        
        public ApsCoreEntityRepository()
        {
        }
        #endregion
    }
}
