/*
 * Adds other modules' names for existing task fields, plus three stored columns. The RegisterView
 * aliases are registered against their target field. LocationToId and StationGroupToCode are plain
 * wrappers with no registered property. Every alias reads and writes its target directly and keeps
 * no value of its own.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Task
{
    /// <summary>
    /// 任务的别名属性：各模块对同一字段的叫法（查询时按所指的列翻译）
    /// </summary>
    public partial class TaskManagement
    {
        /// <summary>
        /// FromLpn and LPN both wrap SuggestFromLpn, so setting either one also changes the other.
        /// </summary>
        [Label("来源LPN")]
        public static readonly Property<string> FromLpnProperty = P<TaskManagement>.RegisterView(e => e.FromLpn, p => p.SuggestFromLpn);
        /// <summary>来源LPN（即建议来源LPN）</summary>
        public string FromLpn
        {
            get { return this.SuggestFromLpn; }
            set { this.SuggestFromLpn = value; }
        }

        [Label("LPN")]
        public static readonly Property<string> LPNProperty = P<TaskManagement>.RegisterView(e => e.LPN, p => p.SuggestFromLpn);
        /// <summary>作业的LPN（即建议来源LPN）</summary>
        public string LPN
        {
            get { return this.SuggestFromLpn; }
            set { this.SuggestFromLpn = value; }
        }

        /// <summary>
        /// TaskState reads and writes State, which is also exposed as Fields.State.
        /// </summary>
        [Label("任务状态")]
        public static readonly Property<TaskState> TaskStateProperty = P<TaskManagement>.RegisterView(e => e.TaskState, p => p.State);
        /// <summary>任务状态（即 State）</summary>
        public TaskState TaskState
        {
            get { return this.State; }
            set { this.State = value; }
        }

        /// <summary>目标库位Id（即建议目标库位）</summary>
        public double? LocationToId
        {
            // No Property is registered for this alias, unlike the RegisterView aliases above.
            get { return this.SuggestToLocId; }
            set { this.SuggestToLocId = value; }
        }

        /// <summary>目标站台组编码（即建议目标站台）</summary>
        public string StationGroupToCode
        {
            get { return this.SuggestToStation; }
            set { this.SuggestToStation = value; }
        }

        /// <summary>
        /// From here on, properties are registered with Register and store their own values instead
        /// of wrapping another field.
        /// </summary>
        [Label("ASN制单人")]
        public static readonly Property<string> AsnUserNameProperty = P<TaskManagement>.Register(e => e.AsnUserName);
        /// <summary>ASN制单人</summary>
        public string AsnUserName
        {
            get { return GetProperty(AsnUserNameProperty); }
            set { SetProperty(AsnUserNameProperty, value); }
        }

        [Label("订单制单人")]
        public static readonly Property<string> OrderUserNameProperty = P<TaskManagement>.Register(e => e.OrderUserName);
        /// <summary>订单制单人</summary>
        public string OrderUserName
        {
            get { return GetProperty(OrderUserNameProperty); }
            set { SetProperty(OrderUserNameProperty, value); }
        }

        /// <summary>
        /// Nullable, so an unset value stays distinct from false.
        /// </summary>
        [Label("可优化目标库位")]
        public static readonly Property<bool?> HasOptimizeTaskProperty = P<TaskManagement>.Register(e => e.HasOptimizeTask);
        /// <summary>目标库位可重新指定（调度优化）</summary>
        public bool? HasOptimizeTask
        {
            get { return GetProperty(HasOptimizeTaskProperty); }
            set { SetProperty(HasOptimizeTaskProperty, value); }
        }
    }
}
