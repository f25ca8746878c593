using System;
using System.ComponentModel;

namespace CYVIVO.Domain
{
    // 实体提交事件：OnSubmitting<T> 在实体 T 保存到数据库之前、OnSubmitted<T> 在保存之后被调用。
    // 部件中声明的处理类由 SubmitEventContainer（同目录 SubmitEventContainer.cs）找到并调用。

    /// <summary>
    /// 实体提交前事件的参数
    /// </summary>
    public class EntitySubmittingEventArgs : EventArgs
    {
        public EntitySubmittingEventArgs(Entity entity, SubmitAction action)
        {
            this.Entity = entity ?? throw new ArgumentNullException(nameof(entity));
            this.Action = action;
        }

        /// <summary>
        /// 正在提交的实体
        /// </summary>
        public Entity Entity { get; }

        /// <summary>
        /// 提交的操作：新增、修改或删除
        /// </summary>
        public SubmitAction Action { get; }
    }

    /// <summary>
    /// 实体提交后事件的参数
    /// </summary>
    public class EntitySubmittedEventArgs : EventArgs
    {
        public EntitySubmittedEventArgs(Entity entity, SubmitAction action)
        {
            this.Entity = entity ?? throw new ArgumentNullException(nameof(entity));
            this.Action = action;
        }

        /// <summary>
        /// 已提交的实体
        /// </summary>
        public Entity Entity { get; }

        /// <summary>
        /// 提交的操作：新增、修改或删除
        /// </summary>
        public SubmitAction Action { get; }
    }

    /// <summary>
    /// 提交前事件处理类
    /// </summary>
    public interface ISubmitting
    {
        /// <summary>
        /// 处理的实体类型
        /// </summary>
        Type EntityType { get; }

        /// <summary>
        /// 实体是该类型时处理事件
        /// </summary>
        void Invoke(EntitySubmittingEventArgs e);
    }

    /// <summary>
    /// 提交后事件处理类
    /// </summary>
    public interface ISubmitted
    {
        /// <summary>
        /// 处理的实体类型
        /// </summary>
        Type EntityType { get; }

        /// <summary>
        /// 实体是该类型时处理事件
        /// </summary>
        void Invoke(EntitySubmittedEventArgs e);
    }

    /// <summary>
    /// 实体 <typeparamref name="T"/>（及其子类）提交前的事件处理：在保存到数据库之前调用，可修改实体或抛出异常阻止保存。
    /// 派生类用 [DisplayName]/[Description] 说明自己；由 <see cref="SubmitEventContainer"/> 找到并调用。
    /// </summary>
    public abstract class OnSubmitting<T> : ISubmitting where T : class
    {
        public Type EntityType => typeof(T);

        /// <summary>服务容器：处理中取控制器或服务</summary>
        protected static CYVIVO.Services.ServiceContainer Service => AppRuntime.Service;

        /// <summary>
        /// 处理事件
        /// </summary>
        protected abstract void Invoke(T entity, EntitySubmittingEventArgs e);

        void ISubmitting.Invoke(EntitySubmittingEventArgs e)
        {
            if (e?.Entity is T entity) this.Invoke(entity, e);
        }
    }

    /// <summary>
    /// 实体 <typeparamref name="T"/>（及其子类）提交后的事件处理：在保存到数据库之后（同一事务内）调用。
    /// 派生类用 [DisplayName]/[Description] 说明自己；由 <see cref="SubmitEventContainer"/> 找到并调用。
    /// </summary>
    public abstract class OnSubmitted<T> : ISubmitted where T : class
    {
        public Type EntityType => typeof(T);

        /// <summary>服务容器：处理中取控制器或服务</summary>
        protected static CYVIVO.Services.ServiceContainer Service => AppRuntime.Service;

        /// <summary>
        /// 处理事件
        /// </summary>
        protected abstract void Invoke(T entity, EntitySubmittedEventArgs e);

        void ISubmitted.Invoke(EntitySubmittedEventArgs e)
        {
            if (e?.Entity is T entity) this.Invoke(entity, e);
        }
    }

    /// <summary>
    /// 该实体类型提交时不触发提交前事件
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class IgnoreSubmittingAttribute : Attribute { }

    /// <summary>
    /// 该实体类型提交时不触发提交后事件
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class IgnoreSubmittedAttribute : Attribute { }
}
