/*
 * Serializable request descriptor with a code, name and URL, plus an untyped HybridDictionary of
 * context values.
 */
using System;
using System.Collections.Specialized;

namespace CYVIVO.ZalreFen.Datas
{
    [Serializable]
    public class StorageLocationRequstData
    {

        public string Code { get; set; }

        public string Name { get; set; }
        public string URL { get; set; }
        public HybridDictionary Context { get; set; }
    }
}
