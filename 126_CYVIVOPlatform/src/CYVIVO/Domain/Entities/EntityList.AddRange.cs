/*
 * Adds bulk insertion and an emptiness test to EntityList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.Domain
{
    public abstract partial class EntityList
    {
        /// <summary>
        /// 加入一组实体（元素须是列表的实体类型；null 序列忽略）
        /// </summary>
        public void AddRange(IEnumerable entities)
        {
            if (entities == null) return;
            // Each item is checked and added in turn; a wrong-typed or null item throws and leaves
            // the earlier ones added. The ToArray snapshot lets the list be passed to itself.
            foreach (var item in entities.Cast<object>().ToArray())
            {
                if (item is Entity entity && this.EntityType.IsInstanceOfType(entity)) this.Add(entity);
                else throw new ArgumentException("列表只能加入 " + this.EntityType.FullName + " 类型的实体，不能加入 " + (item?.GetType().FullName ?? "null") + "。", nameof(entities));
            }
        }

        /// <summary>
        /// 列表中是否有实体
        /// </summary>
        public bool Any() => this.Count > 0;
    }
}
