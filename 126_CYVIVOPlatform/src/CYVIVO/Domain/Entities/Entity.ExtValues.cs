using System;
using System.Collections.Generic;

namespace CYVIVO.Domain
{
    public abstract partial class Entity
    {
        /// <summary>
        /// 引用 Id 属性的显示值在 ExtValues 中的键的后缀：键为“属性名 + _Display”
        /// </summary>
        public const string DisplayValueSuffix = "_Display";

        private Dictionary<string, object> _extValues;

        /// <summary>
        /// 实体上附带的扩展值（不映射到列）。按 LoadWithViewProperty 查询时，每个引用 Id 属性
        /// （被引用的实体有显示属性时）的显示值记在“属性名 + _Display”下，如 ItemId_Display = 物料编码；
        /// 也可由调用方写入其它值。
        /// </summary>
        public IDictionary<string, object> ExtValues
            => _extValues ?? (_extValues = new Dictionary<string, object>(StringComparer.Ordinal));
    }
}
