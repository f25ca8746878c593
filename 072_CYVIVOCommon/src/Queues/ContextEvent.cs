/*
 * A serializable event whose Context dictionary starts empty on each instance.
 */
using System;
using System.Collections.Specialized;

namespace CYVIVO.Common.Queues
{
    [Serializable]
    public class ContextEvent
    {
        public HybridDictionary Context { get; set; } = new HybridDictionary();
    }
}
