/*
 * Defines a serializable root entity for an inspection station. It has a required code and a
 * required station name, each limited to 25 characters and marked not-duplicate, plus an optional
 * remark of the same length. It also has two lists that link the station to users and to pushers.
 * Each value is registered once as a static property descriptor, and the instance accessors read
 * and write through that descriptor. The station name is the display member, and
 * InspectionStationCriteria is the type used for condition queries.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.SPC.InspectionStations
{
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(InspectionStationCriteria))]
    [Label("检验站台")]
    [DisplayMember(nameof(InspStation))]
    public class InspectionStation : DataEntity
    {
        [Required]
        [NotDuplicate]
        [Label("编码")]
        [MaxLength(25)]
        public static readonly Property<string> CodeProperty = P<InspectionStation>.Register(e => e.Code);
        public string Code
        {
            get { return this.GetProperty(CodeProperty); }
            set { this.SetProperty(CodeProperty, value); }
        }

        [Required]
        [NotDuplicate]
        [Label("检验站台")]
        [MaxLength(25)]
        public static readonly Property<string> InspStationProperty = P<InspectionStation>.Register(e => e.InspStation);
        public string InspStation
        {
            get { return this.GetProperty(InspStationProperty); }
            set { this.SetProperty(InspStationProperty, value); }
        }

        [Label("备注")]
        [MaxLength(25)]
        public static readonly Property<string> RemarkProperty = P<InspectionStation>.Register(e => e.Remark);
        public string Remark
        {
            get { return this.GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }

        public static readonly ListProperty<EntityList<InspStationInUser>> UserListProperty = P<InspectionStation>.RegisterList(e => e.UserList);
        /// <summary>
        /// GetLazyList loads the user links on first access rather than together with the station
        /// itself.
        /// </summary>
        public EntityList<InspStationInUser> UserList { get { return GetLazyList(UserListProperty); } }

        public static readonly ListProperty<EntityList<InspStationInPusher>> PusherListProperty = P<InspectionStation>.RegisterList(e => e.PusherList);
        public EntityList<InspStationInPusher> PusherList { get { return GetLazyList(PusherListProperty); } }
    }
}
