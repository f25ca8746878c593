/*
 * Looks up process segments by a single name, a single code or a list of names. The single lookups
 * return null for null or empty input without querying.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.Resources.ProcessSegments
{
    /// <summary>
    /// 工段的查询
    /// </summary>
    public class ProcessSegmentController : DomainController
    {
        /// <summary>
        /// 按名称取工段
        /// </summary>
        public virtual ProcessSegment GetProcessSegmentByName(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            // The query has no ordering, so when names repeat it does not fix which segment comes
            // back.
            return Query<ProcessSegment>().Where(p => p.Name == name).FirstOrDefault();
        }

        /// <summary>
        /// 按编码取工段
        /// </summary>
        public virtual ProcessSegment GetProcessSegmentByCode(string code)
        {
            if (string.IsNullOrEmpty(code)) return null;
            return Query<ProcessSegment>().Where(p => p.Code == code).FirstOrDefault();
        }

        /// <summary>
        /// 按一组名称取工段
        /// </summary>
        public virtual EntityList<ProcessSegment> GetProcessSegmentsFromName(List<string> names)
        {
            if (names == null || names.Count == 0) return new EntityList<ProcessSegment>();
            // Duplicate names are removed, but null or empty entries are kept, unlike in the
            // single-name lookup. SplitContains receives a callback that runs the Contains query
            // for each key group it hands over.
            return EntityQueryerExtension.SplitContains<ProcessSegment, string>(names.Distinct().ToList(),
                keys => { var list = keys.ToList(); return Query<ProcessSegment>().Where(p => list.Contains(p.Name)).ToList(); });
        }
    }
}
