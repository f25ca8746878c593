/*
 * A surrounder of kind Condition keyed "queryView"; UITemplate.Relate makes its query view the
 * list main view's query.
 */
using System;

namespace CYVIVO.Wpf
{
    /// <summary>
    /// 查询条件块：主块（列表）的查询视图，按条件为主视图加载数据（条件是 Criteria 时由它的 Fetch 取数）
    /// </summary>
    public class ConditionBlock : SurrounderBlock
    {
        /// <summary>查询条件块的关联类型名</summary>
        public const string Type = "queryView";

        public ConditionBlock(System.Type entityType, string viewGroup) : base(entityType, viewGroup, Type)
        {
            this.BlockType = BlockType.Condition;
        }
    }
}
