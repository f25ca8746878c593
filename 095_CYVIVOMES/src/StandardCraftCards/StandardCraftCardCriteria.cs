/*
 * Holds the search conditions for standard craft cards as registered managed properties and hands
 * itself to the craft card controller when fetched. Each condition is a static Property field
 * registered with P<StandardCraftCardCriteria>.Register, plus an instance accessor that reads and
 * writes through GetProperty and SetProperty on that same field. The class does no filtering
 * itself: Fetch resolves StandardCraftCardController and passes the whole criteria object to
 * GetStandardCraftCards, which reads the conditions from it and builds the list.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MES.StandardCraftCards.Enum;

namespace CYVIVO.MES.StandardCraftCards
{
    /// <summary>
    /// StandardCraftCard 检索对象 - 用于描述检索条件.
    /// </summary>
    [Serializable]
    [QueryEntity]
    public class StandardCraftCardCriteria : Criteria
    {
        /// <summary>
        /// 工艺卡编码, matched as a substring.
        /// </summary>
        [Label("工艺卡编码")]
        public static readonly Property<string> CodeProperty = P<StandardCraftCardCriteria>.Register(e => e.Code);
        /// <summary>
        /// Code and Name are plain strings, so a null or empty value can be passed on to the
        /// controller.
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 工艺卡名称, matched as a substring.
        /// </summary>
        [Label("工艺卡名称")]
        public static readonly Property<string> NameProperty = P<StandardCraftCardCriteria>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly Property<double?> ProcessIdProperty = P<StandardCraftCardCriteria>.Register(e => e.ProcessId);
        /// <summary>
        /// The process, resource and item conditions are nullable double ids, so an unset condition
        /// stays null rather than becoming 0.
        /// </summary>
        public double? ProcessId
        {
            get { return GetProperty(ProcessIdProperty); }
            set { SetProperty(ProcessIdProperty, value); }
        }

        /// <summary>
        /// 资源
        /// </summary>
        [Label("资源")]
        public static readonly Property<double?> ResourceIdProperty = P<StandardCraftCardCriteria>.Register(e => e.ResourceId);
        public double? ResourceId
        {
            get { return GetProperty(ResourceIdProperty); }
            set { SetProperty(ResourceIdProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<CraftCardState?> StateProperty = P<StandardCraftCardCriteria>.Register(e => e.State);
        /// <summary>
        /// State is nullable, so the criteria can carry no state at all as well as any one
        /// CraftCardState value.
        /// </summary>
        public CraftCardState? State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// 是否包含历史版本; only No filters the history versions out.
        /// </summary>
        [Label("是否包含历史版本")]
        public static readonly Property<YesNo> IsContainHistoryVerProperty = P<StandardCraftCardCriteria>.Register(e => e.IsContainHistoryVer);
        /// <summary>
        /// Unlike the other conditions this YesNo is not nullable, so it always holds a value when
        /// the controller reads it.
        /// </summary>
        public YesNo IsContainHistoryVer
        {
            get { return GetProperty(IsContainHistoryVerProperty); }
            set { SetProperty(IsContainHistoryVerProperty, value); }
        }

        /// <summary>
        /// 物料: keeps the cards that have a row for this item.
        /// </summary>
        [Label("物料")]
        public static readonly Property<double?> ItemIdProperty = P<StandardCraftCardCriteria>.Register(e => e.ItemId);
        public double? ItemId
        {
            get { return GetProperty(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }

        /// <summary>
        /// The controller is resolved from AppRuntime.Service on each fetch and gets this object,
        /// so any new condition must be registered here and also read by GetStandardCraftCards to
        /// have any effect.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<StandardCraftCardController>().GetStandardCraftCards(this);
        }
    }
}
