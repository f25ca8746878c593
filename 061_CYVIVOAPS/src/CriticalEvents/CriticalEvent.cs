/*
 * Defines the critical event root entity: a code and a name, both required and checked for
 * duplicates, an offset in hours, a free remark and a list of owners. Each value is held in the
 * base entity's property store, reached through the static Property key registered with it.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Services;

namespace CYVIVO.APS.CriticalEvents
{
    ///<summary>
    ///关键事件
    ///</summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [ObjectModel.Label("关键事件")]
    [ObjectModel.DisplayMember("Code")]
    public partial class CriticalEvent: DataEntity
    {
        #region Domain Properties

        /// <summary>
        /// The Required and NotDuplicate checks sit on the static key, not on the instance
        /// property, so Code must be set and must not repeat across events.
        /// </summary>
        [ObjectModel.Label("编号")][Required][NotDuplicate]
        public static readonly Property<string> CodeProperty = P<CriticalEvent>.Register( e => e.Code);
        [ObjectModel.Label("编号")]
        public string Code
        {
            get { return GetProperty<string>(CodeProperty); }
            set { SetProperty(CodeProperty, value); }

		}
		/// <summary>
		/// Name carries the same two checks as Code, so two events may not share a name either.
		/// </summary>
		[ObjectModel.Label("名称")][Required][NotDuplicate]
        public static readonly Property<string> NameProperty = P<CriticalEvent>.Register( e => e.Name);
        [ObjectModel.Label("名称")]
        public string Name
        {
            get { return GetProperty<string>(NameProperty); }
            set { SetProperty(NameProperty, value); }

		}
		/// <summary>
		/// OffsetTime is a decimal, so fractional hours such as 1.5 are kept; the label gives hours
		/// as the unit and no range or sign is enforced here.
		/// </summary>
		[ObjectModel.Label("偏移时间(h)")]
        public static readonly Property<decimal> OffsetTimeProperty = P<CriticalEvent>.Register( e => e.OffsetTime);
        [ObjectModel.Label("偏移时间(h)")]
        public decimal OffsetTime
        {
            get { return GetProperty<decimal>(OffsetTimeProperty); }
            set { SetProperty(OffsetTimeProperty, value); }

		}
		[ObjectModel.Label("备注")]
        public static readonly Property<string> RemarkProperty = P<CriticalEvent>.Register( e => e.Remark);
        [ObjectModel.Label("备注")]
        public string Remark
        {
            get { return GetProperty<string>(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }

		}
		/// <summary>
		/// Owners have no setter and are read only through GetLazyList, so callers add to or remove
		/// from the returned list rather than replace it.
		/// </summary>
		public static readonly ListProperty<EntityList<CriticalEventOwner>> CriticalEventOwnerListProperty = P<CriticalEvent>.RegisterList(e => e.CriticalEventOwnerList);
        public EntityList<CriticalEventOwner> CriticalEventOwnerList
        {
            get { return GetLazyList(CriticalEventOwnerListProperty); }
        }
        #endregion // Domain Properties

        public CriticalEvent()
        {
        }
    }
}
