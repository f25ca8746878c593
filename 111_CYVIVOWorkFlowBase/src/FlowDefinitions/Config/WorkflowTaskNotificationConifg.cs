/*
 * Defines the module configuration that picks which pusher delivers notifications for workflow
 * node tasks, and the value object that holds that choice. FlowDefinition declares this config
 * through EntityWithConfig, so each definition can carry one. The value keeps a nullable id and an
 * entity property registered against that id, and Display shows the chosen pusher's name.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.Sender;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.WorkFlow.Base.FlowDefinitions.Config
{
    /// <summary>
    /// 流程节点任务通知方式配置
    /// </summary>
    [DisplayName("流程节点任务通知方式")]
    [Description("流程节点任务通知方式")]
    public class WorkflowTaskNotificationConifg : ModuleConfig<WorkflowTaskNotificationConifgValue>
    {
        /// <summary>
        /// 默认配置值
        /// </summary>
        public override WorkflowTaskNotificationConifgValue DefaultValue { get; } = new WorkflowTaskNotificationConifgValue();
    }

    /// <summary>
    /// 流程节点任务通知方式配置值
    /// </summary>
    [RootEntity]
    [Label("流程节点任务通知方式")]
    [Serializable]
    public class WorkflowTaskNotificationConifgValue : ConfigValue
    {
        /// <summary>
        /// 推送方式Id
        /// </summary>
        [Label("推送方式")]
        public static readonly IRefIdProperty PusherIdProperty = P<WorkflowTaskNotificationConifgValue>.RegisterRefId(e => e.PusherId, ReferenceType.Normal);
        /// <summary>
        /// 推送方式Id
        /// </summary>
        public double? PusherId
        {
            // The stored id is nullable; null means no pusher has been chosen.
            get { return (double?)GetRefNullableId(PusherIdProperty); }
            set { SetRefNullableId(PusherIdProperty, value); }
        }

        /// <summary>
        /// 推送方式
        /// </summary>
        public static readonly RefEntityProperty<Pusher> PusherProperty = P<WorkflowTaskNotificationConifgValue>.RegisterRef(e => e.Pusher, PusherIdProperty);
        /// <summary>
        /// 推送方式
        /// </summary>
        public Pusher Pusher
        {
            // Registered with PusherIdProperty, so this entity reference is tied to the id field
            // above.
            get { return GetRefEntity(PusherProperty); }
            set { SetRefEntity(PusherProperty, value); }
        }

        /// <summary>
        /// 显示推送方式名称
        /// </summary>
        /// <returns></returns>
        public override string Display()
        {
            // With no pusher chosen, Display returns an empty string instead of failing on a null
            // reference.
            if (Pusher != null)
            {
                return Pusher.Name;
            }
            return "";
        }
    }
}
