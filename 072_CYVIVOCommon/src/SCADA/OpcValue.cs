/*
 * Extends ContextEvent with a Values dictionary that, unlike Context, starts out null.
 */
using CYVIVO.Common.Queues;
using System.Collections.Specialized;

namespace CYVIVO.Common.SCADA
{
    public class OpcValue : ContextEvent
    {
        /// <summary>
        /// 值
        /// </summary>
        public HybridDictionary Values { get; set; }
    }
}
