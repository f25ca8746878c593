/*
 * Declares validation rules for inspection stations and pushers, together with the child entity
 * that links a station to a pusher and its table mapping. Each rule sets ConnectToDataSource
 * because it queries stored data through InspectionStationController, and it fails by setting
 * BrokenDescription. The duplicate-user rule checks station–user links, and the two delete-scoped
 * rules block removing a station or pusher that is still referenced. InspStationInPusher holds an
 * association to Pusher and a containment reference to its owning InspectionStation, and exposes
 * pusher values as read-only view properties.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.ObjectModel;
using System.Runtime.CompilerServices;
using CYVIVO.Common.Sender;
namespace CYVIVO.SPC.InspectionStations
{
    /// <summary>
    /// No Scope is set here. The rule breaks when the stored count for the same station id and user
    /// id is above zero, and the message reads the names through the loaded station and user
    /// references.
    /// </summary>
    [DisplayName("同一检验站台用户不重复规则")]
    [Description("同一个检验站台中不能存在相同用户")]
    public class UserNotDuplicateRule : EntityRule<InspStationInUser>
    {
        public UserNotDuplicateRule()
        {
            this.ConnectToDataSource = true;
        }
        protected override void Validate(IEntity entity, CYVIVO.MetaModel.RuleArgs e)
        {
            InspStationInUser inspStationInUser = entity as InspStationInUser;
            int aCount = AppRuntime.Service.Resolve<InspectionStationController>().CountUser(inspStationInUser.InspectionStationId, inspStationInUser.UserId);
            if (aCount > 0)
            {
                e.BrokenDescription = "检验站台：{0}已经存在用户：{1}，不允许重复".L10nFormat(inspStationInUser.InspectionStation.InspStation, inspStationInUser.User.Name);
            }
        }
    }

    /// <summary>
    /// Scope Delete limits this check to deletion. A reference count above zero from chart
    /// definitions blocks the delete.
    /// </summary>
    [DisplayName("检验站台删除验证规则")]
    [Description("控制图定义关联的检验站台不能删除")]
    public class InspStationNoReferenceRule : EntityRule<InspectionStation>
    {

        public InspStationNoReferenceRule()
        {
            this.Scope = EntityStatusScopes.Delete;
            this.ConnectToDataSource = true;
        }
        protected override void Validate(IEntity entity, CYVIVO.MetaModel.RuleArgs e)
        {
            InspectionStation inspectionStation = entity as InspectionStation;
            if (AppRuntime.Service.Resolve<InspectionStationController>().InspectionStationHasReference(inspectionStation.Id)>0)
                e.BrokenDescription = "检验站台{0}已被控制台定义引用，不允许删除".L10nFormat(inspectionStation.InspStation);
        }
    }

    /// <summary>
    /// This is also delete-scoped, but the controller answers with a boolean: true means some
    /// station still uses the pusher.
    /// </summary>
    [DisplayName("推送方式验证规则")]
    [Description("关联推送方式不能删除")]
    public class PusherNoReferenceRule : EntityRule<Pusher>
    {

        public PusherNoReferenceRule()
        {
            this.Scope = EntityStatusScopes.Delete;
            this.ConnectToDataSource = true;
        }
        protected override void Validate(IEntity entity, CYVIVO.MetaModel.RuleArgs e)
        {
            Pusher pusher = entity as Pusher;
            if (AppRuntime.Service.Resolve<InspectionStationController>().InspectionStationHasPusher(pusher.Id))
                e.BrokenDescription = "推送方式{0}已被检验站台引用，不允许删除".L10nFormat(pusher.Name);
        }
    }
    /// <summary>
    /// Registered as a child entity, so a pusher link lives under its owning inspection station.
    /// </summary>
    [Serializable]
    [ChildEntity]
    [CYVIVO.ObjectModel.Label("检验站台与推送方式")]
    public class InspStationInPusher : DataEntity
    {
        #region 属性定义
        /// <summary>推送方式标识
        /// </summary>
        [Label("推送方式")]
        public static readonly IRefIdProperty PusherIdProperty = P<InspStationInPusher>.RegisterRefId<double>(e => e.PusherId, ReferenceType.Association);

        /// <summary>
        /// Ids are doubles, and the getter casts the stored reference id back to double.
        /// </summary>
        public double PusherId
        {
            get { return (double)GetRefId(PusherIdProperty); }
            set { this.SetRefId(PusherIdProperty, value); }
        }

        /// <summary>
        /// Registered against PusherIdProperty, so the Pusher entity reference and PusherId
        /// describe the same link.
        /// </summary>
        public static readonly RefEntityProperty<Pusher> PusherProperty = P<InspStationInPusher>.RegisterRef(e => e.Pusher, PusherIdProperty);

        public Pusher Pusher
        {
            get { return GetRefEntity(PusherProperty); }
            set { this.SetRefEntity(PusherProperty, value); }
        }

        /// <summary>检验站台标识
        /// </summary>
        [Label("检验站台")]
        public static readonly IRefIdProperty InspectionStationIdProperty = P<InspStationInPusher>.RegisterRefId<double>(e => e.InspectionStationId, ReferenceType.Containment);

        /// <summary>
        /// Containment, unlike the Association used for the pusher, marks the station as the owner
        /// of this link.
        /// </summary>
        public double InspectionStationId
        {
            get { return (double)GetRefId(InspectionStationIdProperty); }
            set { this.SetRefId(InspectionStationIdProperty, value); }
        }

        public static readonly RefEntityProperty<InspectionStation> InspectionStationProperty = P<InspStationInPusher>.RegisterRef(e => e.InspectionStation, InspectionStationIdProperty);

        public InspectionStation InspectionStation
        {
            get { return GetRefEntity(InspectionStationProperty); }
            set { this.SetRefEntity(InspectionStationProperty, value); }
        }

        /// <summary>PushPlugName
        /// </summary>
        [Label("推送方式")]
        public static readonly Property<string> PushPlugNameProperty = P<InspStationInPusher>.RegisterView<string>(e => e.PushPlugName, p => p.Pusher.PushPlug.Name);

        /// <summary>
        /// This is a read-only view value taken through Pusher.PushPlug.Name, so it has no setter.
        /// </summary>
        public string PushPlugName
        {
            get { return this.GetProperty(PushPlugNameProperty); }
        }

        /// <summary>MessageTemplate
        /// </summary>
        [Label("推送方式")]
        public static readonly Property<string> MessageTemplateProperty = P<InspStationInPusher>.RegisterView<string>(e => e.MessageTemplate, p => p.Pusher.MessageTemplate);

        /// <summary>
        /// This is a read-only view value taken from the referenced pusher's MessageTemplate.
        /// </summary>
        public string MessageTemplate
        {
            get { return this.GetProperty(MessageTemplateProperty); }
        }
        #endregion
    }

    internal class InspStationInPusherConfig : EntityConfig<InspStationInPusher>
    {
        protected override void ConfigMeta()
        {
            // Maps the entity to table SPC_INSP_STATION_PUSHER with every registered property
            // mapped to a column.
            this.Meta.MapTable("SPC_INSP_STATION_PUSHER").MapAllProperties();
            this.Meta.EnablePhantoms();		// 启用影子属性
        }
    }
}
