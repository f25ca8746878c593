/*
 * Pairs a string value with a name; unlike BaseTypeDouble, its property names are lowercase.
 */
using System;

namespace CYVIVO.CSM.Common
{
    [Serializable]
    public class BaseTypeStr
    {
        public string value { get; set; }

        public string name { get; set; }

    } 
}
