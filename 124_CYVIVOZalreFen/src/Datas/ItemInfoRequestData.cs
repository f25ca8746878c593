/*
 * Serializable request descriptor with code, name and URL, an optional inventory organization
 * number, and an untyped HybridDictionary of context.
 */
using System;
using System.Collections.Specialized;

namespace CYVIVO.ZalreFen.Datas
{
    [Serializable]
    public class ItemInfoRequestData
    {
        public string Code { get; set; }

        public string Name { get; set; }
        public string URL { get; set; }
        public int? InvOrg { get; set; }
        public HybridDictionary Context { get; set; }
    }
}
