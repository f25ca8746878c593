/*
 * Defines a person assigned to a flow node. Each record is a child of CriticalEventFlowNode
 * through its master CriticalEventFlowNodeId and references a User, whose employee name, account
 * code and state appear as view properties. It also stores a plain event id that has no
 * navigation. The nested config maps the entity to APS_CriticalEventNodeOwner.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Common.Users;
using CYVIVO.MetaModel;
using static CYVIVO.MetaModel.MetaExtension;

namespace CYVIVO.APS.CriticalEvents
{
    /// <summary>
    /// 关键事件流程节点负责人。
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("关键事件流程节点负责人")]
    public class CriticalEventFlowNodeOwner : DataEntity
    {
        #region 属性

        /// <summary>
        /// 备注。
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<CriticalEventFlowNodeOwner>.Register(e => e.Remark);

        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 获取 或设置 人员Id。
        /// </summary>
        public static readonly IRefIdProperty UserIdProperty = P<CriticalEventFlowNodeOwner>.RegisterRefId<double>(e => e.UserId);

        /// <summary>
        /// Id of the assigned user. It is typed double rather than double?, so it reads 0 until it
        /// is set.
        /// </summary>
        public double UserId
        {
            get { return GetRefId(UserIdProperty); }
            set { SetRefId(UserIdProperty, value); }
        }

        /// <summary>
        /// 获取 或设置 人员。
        /// </summary>
        public static readonly RefEntityProperty<User> UserProperty = P<CriticalEventFlowNodeOwner>.RegisterRef(e => e.User, UserIdProperty);

        /// <summary>
        /// Navigation registered over UserIdProperty. The three view properties below all read
        /// their values through this user.
        /// </summary>
        public User User
        {
            get { return GetRefEntity(UserProperty); }
            set { SetRefEntity(UserProperty, value); }
        }

        /// <summary>
        /// 名称。
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<CriticalEventFlowNodeOwner>.RegisterView(e => e.UserName,
                p => p.User.Employee.Name);

        /// <summary>
        /// Registered as NameProperty but read as UserName. Its value is defined by the path
        /// User.Employee.Name, so it depends on the user having an employee.
        /// </summary>
        public string UserName
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 账号。
        /// </summary>
        [Label("账号")]
        public static readonly Property<string> CodeProperty = P<CriticalEventFlowNodeOwner>.RegisterView(e => e.UserCode,
                p => p.User.Code);

        /// <summary>
        /// Registered as CodeProperty, and its value follows User.Code. Unlike the node's own
        /// CodeProperty, this one is a view of the user, not a stored identifier.
        /// </summary>
        public string UserCode
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 状态。
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StatusProperty = P<CriticalEventFlowNodeOwner>.RegisterView(e => e.UserStatus,
                p => p.User.State);

        /// <summary>
        /// Registered as StatusProperty, and its value follows User.State of the assigned user.
        /// </summary>
        public State UserStatus
        {
            get { return GetProperty(StatusProperty); }
            set { SetProperty(StatusProperty, value); }
        }

        /// <summary>
        /// 关键事件。
        /// </summary>
        [Label("关键事件")]
        public static readonly Property<double?> CriticalEventIdProperty = P<CriticalEventFlowNodeOwner>.Register(e => e.CriticalEventId);

        /// <summary>
        /// Registered with Register rather than RegisterRefId, so the class has no CriticalEvent
        /// navigation and this id is kept as a bare nullable value.
        /// </summary>
        public double? CriticalEventId
        {
            get { return GetProperty(CriticalEventIdProperty); }
            set { SetProperty(CriticalEventIdProperty, value); }
        }

        /// <summary>
        /// 获取 或设置 关键事件流程节点Id。
        /// </summary>
        public static readonly IRefIdProperty CriticalEventFlowNodeIdProperty = P<CriticalEventFlowNodeOwner>.RegisterRefId<double>(e => e.CriticalEventFlowNodeId, ReferenceType.Master);

        /// <summary>
        /// Master reference that makes this owner a child of a node. It is the back link for the
        /// node's CriticalEventFlowNodeOwnerList.
        /// </summary>
        public double CriticalEventFlowNodeId
        {
            get { return GetRefId(CriticalEventFlowNodeIdProperty); }
            set { SetRefId(CriticalEventFlowNodeIdProperty, value); }
        }

        /// <summary>
        /// 获取 或设置 关键事件流程节点。
        /// </summary>
        public static readonly RefEntityProperty<CriticalEventFlowNode> CriticalEventFlowNodeProperty =
            P<CriticalEventFlowNodeOwner>.RegisterRef(e => e.CriticalEventFlowNode, CriticalEventFlowNodeIdProperty);

        /// <summary>
        /// Navigation to the owning node, registered over CriticalEventFlowNodeIdProperty.
        /// </summary>
        public CriticalEventFlowNode CriticalEventFlowNode
        {
            get { return GetRefEntity(CriticalEventFlowNodeProperty); }
            set { SetRefEntity(CriticalEventFlowNodeProperty, value); }
        }

        #endregion

        /// <summary>
        /// Unlike the sibling configs, this one is declared inside the entity class. It maps all
        /// registered properties of the owner.
        /// </summary>
        internal class CriticalEventFlowNodeOwnerConfig : EntityConfig<CriticalEventFlowNodeOwner>
        {
            protected override void ConfigMeta()
            {
                // The table name is APS_CriticalEventNodeOwner, which does not contain the "Flow"
                // part of the class name.
                Meta.MapTable("APS_CriticalEventNodeOwner").MapAllProperties();
                Meta.EnablePhantoms();
            }
        }
    }
}
