/*
 * Generic repository base for portal entities; its DataProvider attribute binds each such
 * repository to PortalEntityDataProvider and so to the WMS connection setting.
 */
using Newtonsoft.Json.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.WMS
{
    [DataProvider(typeof(PortalEntityDataProvider))]
    public class PortalEntityRepository<T> : EntityRepository<T> where T : Entity
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public PortalEntityRepository()
        {
        }
    }
}
