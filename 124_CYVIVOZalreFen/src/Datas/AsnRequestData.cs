/*
 * Serializable request descriptor with a code, name and URL, plus a non-generic HybridDictionary
 * of context values that readers must cast.
 */
using System;
using System.Collections.Specialized;

namespace CYVIVO.ZalreFen.Datas
{
    [Serializable]
    public class AsnRequestData
    {
        public string Code { get; set; }

        public string Name { get; set; }

        public string URL { get; set; }

        public HybridDictionary Context { get; set; }

    }
}
