/*
 * Carries an entity and its submit action as an immutable pair. Unlike the EventArgs classes, no
 * null check is made, so a null entity is kept as given.
 */
using System;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 实体提交的参数：提交的实体与提交动作；作为事件追踪段的对象交给监听者
    /// </summary>
    public class SubmitArgs
    {
        public SubmitArgs(Entity entity, SubmitAction action)
        {
            this.Entity = entity;
            this.Action = action;
        }

        /// <summary>
        /// 提交的实体
        /// </summary>
        public Entity Entity { get; }

        /// <summary>
        /// 提交动作
        /// </summary>
        public SubmitAction Action { get; }
    }
}
