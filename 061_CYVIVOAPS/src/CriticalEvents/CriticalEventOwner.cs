/*
 * Defines a person responsible for a whole critical event. Each record is a child of CriticalEvent
 * through its master CriticalEventId and references a User, whose employee name, account code and
 * state appear as view properties. DisplayMember makes UserName the value shown for an owner. The
 * shape matches CriticalEventFlowNodeOwner except for the parent reference, and the config maps it
 * to APS_CriticalEventOwner.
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
    /// 负责人。
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("负责人")]
    [DisplayMember("UserName")]
    public class CriticalEventOwner : DataEntity
    {
        #region 属性

        /// <summary>
        /// 备注。
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<CriticalEventOwner>.Register(e => e.Remark);

        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 获取 或设置 人员Id。
        /// </summary>
        public static readonly IRefIdProperty UserIdProperty = P<CriticalEventOwner>.RegisterRefId<double>(e => e.UserId);

        /// <summary>
        /// Id of the responsible user. It is non-nullable, so it reads 0 until set.
        /// </summary>
        public double UserId
        {
            get { return GetRefId(UserIdProperty); }
            set { SetRefId(UserIdProperty, value); }
        }

        /// <summary>
        /// 获取 或设置 人员。
        /// </summary>
        public static readonly RefEntityProperty<User> UserProperty = P<CriticalEventOwner>.RegisterRef(e => e.User, UserIdProperty);

        /// <summary>
        /// Navigation registered over UserIdProperty. The view properties below all read their
        /// values through this user.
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
        public static readonly Property<string> NameProperty = P<CriticalEventOwner>.RegisterView(e => e.UserName,
                p => p.User.Employee.Name);

        /// <summary>
        /// Display value for the owner, selected through DisplayMember. It is defined by the path
        /// User.Employee.Name.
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
        public static readonly Property<string> CodeProperty = P<CriticalEventOwner>.RegisterView(e => e.UserCode,
                p => p.User.Code);

        /// <summary>
        /// Registered under CodeProperty, and its value follows User.Code of the referenced user.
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
        public static readonly Property<State> StatusProperty = P<CriticalEventOwner>.RegisterView(e => e.UserStatus,
                p => p.User.State);

        /// <summary>
        /// Registered as StatusProperty, and its value follows User.State of the referenced user.
        /// </summary>
        public State UserStatus
        {
            get { return GetProperty(StatusProperty); }
            set { SetProperty(StatusProperty, value); }
        }

        /// <summary>
        /// 获取 或设置  关键事件Id。
        /// </summary>
        public static readonly IRefIdProperty CriticalEventIdProperty = P<CriticalEventOwner>.RegisterRefId<double>(e => e.CriticalEventId, ReferenceType.Master);

        /// <summary>
        /// Master reference to the parent event, registered as a reference with a navigation.
        /// CriticalEventFlowNodeOwner, by contrast, keeps only a plain nullable CriticalEventId.
        /// </summary>
        public double CriticalEventId
        {
            get { return GetRefId(CriticalEventIdProperty); }
            set { SetRefId(CriticalEventIdProperty, value); }
        }

        /// <summary>
        /// 获取 或设置 关键事件。
        /// </summary>
        public static readonly RefEntityProperty<CriticalEvent> CriticalEventProperty = P<CriticalEventOwner>.RegisterRef(e => e.CriticalEvent, CriticalEventIdProperty);

        /// <summary>
        /// Navigation to the parent event, registered over CriticalEventIdProperty.
        /// </summary>
        public CriticalEvent CriticalEvent
        {
            get { return GetRefEntity(CriticalEventProperty); }
            set { SetRefEntity(CriticalEventProperty, value); }
        }

        #endregion
    }

    /// <summary>
    /// Maps every registered property to APS_CriticalEventOwner and enables phantoms, as the
    /// flow-node configs do.
    /// </summary>
    internal class CriticalEventOwnerConfig : EntityConfig<CriticalEventOwner>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_CriticalEventOwner").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
