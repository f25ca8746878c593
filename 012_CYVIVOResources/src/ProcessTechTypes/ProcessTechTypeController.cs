/*
 * Reads process tech types: all of them ordered by sequence, or one by code-or-name or by id. Each
 * single lookup returns null when nothing matches.
 */
using System;
using CYVIVO.Domain;

namespace CYVIVO.Resources.ProcessTechTypes
{
    /// <summary>
    /// 制程类型的查询
    /// </summary>
    public class ProcessTechTypeController : DomainController
    {
        /// <summary>
        /// 所有制程类型，按顺序
        /// </summary>
        public virtual EntityList<ProcessTechType> GetProcessTechType()
        {
            return Query<ProcessTechType>().OrderBy(p => p.Sequence).ToList();
        }

        /// <summary>
        /// 按编码或名称取制程类型
        /// </summary>
        public virtual ProcessTechType GetProcessTechType(string codeOrName)
        {
            if (string.IsNullOrWhiteSpace(codeOrName)) return null;
            // Either the code or the name may match. If one type's name equals another type's
            // code, the query has no ordering, so which of the two is returned is not fixed.
            return Query<ProcessTechType>().Where(p => p.Code == codeOrName || p.Name == codeOrName).FirstOrDefault();
        }

        /// <summary>
        /// 按Id取制程类型
        /// </summary>
        public virtual ProcessTechType GetProcessTechType(double id)
        {
            return Query<ProcessTechType>().Where(p => p.Id == id).FirstOrDefault();
        }
    }
}
