/*
 * Holds a label request's code, name, URL, optional inventory organization and an untyped context
 * dictionary; nothing here validates them.
 */
using System;
using System.Collections.Specialized;

namespace CYVIVO.ZalreFen.Datas.PackingLabels
{
    [Serializable]
    public class PackingLabelRequestData
    {
        public string Code { get; set; }

        public string Name { get; set; }

        public string URL { get; set; }

        public int? InvOrg { get; set; }

        /// <summary>
        /// Keys and values are untyped objects; a null InvOrg or Context is allowed.
        /// </summary>
        public HybridDictionary Context { get; set; }

       
    }
}
