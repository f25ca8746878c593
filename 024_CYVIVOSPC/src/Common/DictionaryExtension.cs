/*
 * Adds a one-argument lookup to object-keyed dictionaries that returns the stored value, or null
 * when the key is absent.
 */
using CYVIVO.Domain;
using System.Collections.Generic;

namespace CYVIVO.SPC.Common
{
    public static class DictionaryExtension
    {
        public static object TryGetValue(this Dictionary<object, object> dic,object key)
        {
            if (dic.ContainsKey(key))
                return dic[key];
            else
                return null;
        }

    }
}
