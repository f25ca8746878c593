/*
 * Queries the repository of the given entity type for entities whose SOURCE_ID_ equals sourceId.
 * The query runs inside a VersionQueryContext.DontFilterVersions scope that is disposed once GetBy
 * returns.
 */
using CYVIVO.Domain;
using CYVIVO.Security;
using System;

namespace CYVIVO.Common.Version
{
    public class VersionController : DomainController
    {
        public virtual IEntityList GetList(double sourceId, Type entityType)
        {
            using (VersionQueryContext.DontFilterVersions())
            {
                var repo = RepositoryFactory.Find(entityType);
                var criteria = new CommonQueryCriteria();
                criteria.Add(new PropertyMatch(VersionExtension.SOURCE_ID_Property, BinaryOp.Equal, sourceId));
                return repo.GetBy(criteria);
            }
        }
    }
}
