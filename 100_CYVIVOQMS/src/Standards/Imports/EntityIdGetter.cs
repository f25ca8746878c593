/*
 * Hands out a fixed list of pre-generated ids one at a time, in order, and fails once they run
 * out.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.QMS.Standards.Imports
{
    /// <summary>
    /// 按顺序发放预先批量生成的实体 Id（导入时一次取号、逐行使用）
    /// </summary>
    public class EntityIdGetter
    {
        private readonly List<double> _ids;
        private int _index;

        public EntityIdGetter(IEnumerable<double> ids)
        {
            // A null source gives an empty list, so the first GetNextId call throws.
            _ids = ids == null ? new List<double>() : new List<double>(ids);
        }

        /// <summary>
        /// 取下一个 Id；预生成的 Id 用完时报错
        /// </summary>
        public double GetNextId()
        {
            if (_index >= _ids.Count)
                throw new InvalidOperationException("预生成的Id已用完（共 " + _ids.Count + " 个）");
            return _ids[_index++];
        }
    }
}
