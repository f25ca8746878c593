/*
 * Defines the child entity that links an inspection station to an employee user, along with its
 * table mapping. UserId and User form an association to Employee, and InspectionStationId and
 * InspectionStation form a containment reference to the owning station. UserName and UserCode are
 * read-only view values taken from the referenced employee. UserNotDuplicateRule validates these
 * links by station id and user id.
 */
using System;
using CYVIVO.Resources.Employees;
using System.Linq.Expressions;

using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System.Runtime.CompilerServices;
using CYVIVO.Common.Sender;
namespace CYVIVO.SPC.InspectionStations
{
    [Serializable]
    [ChildEntity]
    [CYVIVO.ObjectModel.Label("检验站台与用户关系")]
    public class InspStationInUser : DataEntity
    {
        #region 属性定义
        /// <summary>用户标识
        /// </summary>
        [Label("用户")]
        public static readonly IRefIdProperty UserIdProperty = P<InspStationInUser>.RegisterRefId<double>(e => e.UserId, ReferenceType.Association);

        /// <summary>
        /// Ids are doubles, and the getter casts the stored reference id back to double.
        /// </summary>
        public double UserId
        {
            get { return (double)GetRefId(UserIdProperty); }
            set { this.SetRefId(UserIdProperty, value); }
        }

        /// <summary>
        /// Registered against UserIdProperty, so User and UserId describe the same employee.
        /// </summary>
        public static readonly RefEntityProperty<Employee> UserProperty = P<InspStationInUser>.RegisterRef(e => e.User, UserIdProperty);

        public Employee User
        {
            get { return GetRefEntity(UserProperty); }
            set { this.SetRefEntity(UserProperty, value); }
        }

        /// <summary>检验站台标识
        /// </summary>
        [Label("检验站台")]
        public static readonly IRefIdProperty InspectionStationIdProperty = P<InspStationInUser>.RegisterRefId<double>(e => e.InspectionStationId, ReferenceType.Containment);

        /// <summary>
        /// Containment makes the station the owner of this user link.
        /// </summary>
        public double InspectionStationId
        {
            get { return (double)GetRefId(InspectionStationIdProperty); }
            set { this.SetRefId(InspectionStationIdProperty, value); }
        }

        public static readonly RefEntityProperty<InspectionStation> InspectionStationProperty = P<InspStationInUser>.RegisterRef(e => e.InspectionStation, InspectionStationIdProperty);

        public InspectionStation InspectionStation
        {
            get { return GetRefEntity(InspectionStationProperty); }
            set { this.SetRefEntity(InspectionStationProperty, value); }
        }


        /// <summary>UserName
        /// </summary>
        [Label("用户名称")]
        public static readonly Property<string> UserNameProperty = P<InspStationInUser>.RegisterView<string>(e => e.UserName, p => p.User.Name);

        /// <summary>
        /// This is a read-only view of the referenced employee's Name, and UserCode below reads its
        /// Code the same way.
        /// </summary>
        public string UserName
        {
            get { return this.GetProperty(UserNameProperty); }
        }

        /// <summary>UserCode
        /// </summary>
        [Label("用户编码")]
        public static readonly Property<string> UserCodeProperty = P<InspStationInUser>.RegisterView<string>(e => e.UserCode, p => p.User.Code);

        public string UserCode
        {
            get { return this.GetProperty(UserCodeProperty); }
        }
        #endregion
    }

    internal class InspStationInUserConfig : EntityConfig<InspStationInUser>
    {
        protected override void ConfigMeta()
        {
            // Maps the entity to table SPC_INSP_STATION_USER with all registered properties as
            // columns.
            this.Meta.MapTable("SPC_INSP_STATION_USER").MapAllProperties();
            this.Meta.EnablePhantoms();		// 启用影子属性
        }
    }
}
