/*
 * Holds the filter values for an item query: code, name, specification/model, item type and state.
 * It runs the query by handing itself to ItemController.GetItems. Each value is kept in a property
 * registered on the class rather than in a field, so the accessors only read and write that
 * registered slot. Type and State are nullable so a criteria can leave them unset. This class
 * contains no filtering logic of its own, so how each value narrows the result is decided by
 * GetItems.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Items
{
    /// <summary>
    /// 物料查询条件
    /// </summary>
    [Serializable]
    [Label("物料查询")]
    [QueryEntity]
    public class ItemCriteria : Criteria
    {
        /// <summary>
        /// 编码（模糊匹配）
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<ItemCriteria>.Register(e => e.Code);
        /// <summary>
        /// 编码（模糊匹配）
        /// </summary>
        public string Code
        {
            // The value lives in the slot registered as CodeProperty, so it can only be read and
            // changed through GetProperty and SetProperty.
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称（模糊匹配）
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<ItemCriteria>.Register(e => e.Name);
        /// <summary>
        /// 名称（模糊匹配）
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 规格型号（模糊匹配）
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<ItemCriteria>.Register(e => e.SpecificationModel);
        /// <summary>
        /// 规格型号（模糊匹配）
        /// </summary>
        public string SpecificationModel
        {
            get { return GetProperty(SpecificationModelProperty); }
            set { SetProperty(SpecificationModelProperty, value); }
        }

        /// <summary>
        /// 物料类型
        /// </summary>
        [Label("物料类型")]
        public static readonly Property<ItemType?> TypeProperty = P<ItemCriteria>.Register(e => e.Type);
        /// <summary>
        /// 物料类型
        /// </summary>
        public ItemType? Type
        {
            // Nullable, so a criteria instance can hold no item type at all instead of being
            // forced to one enum value.
            get { return GetProperty(TypeProperty); }
            set { SetProperty(TypeProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<State?> StateProperty = P<ItemCriteria>.Register(e => e.State);
        /// <summary>
        /// 状态
        /// </summary>
        public State? State
        {
            // Nullable like Type, so a criteria can be left without a chosen state.
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// 按条件查询物料
        /// </summary>
        protected override EntityList Fetch()
        {
            // Resolves ItemController from AppRuntime.Service on every Fetch and passes this
            // criteria object itself, so all five filter values reach the controller in one
            // argument. The list returned is exactly what GetItems produces.
            return AppRuntime.Service.Resolve<ItemController>().GetItems(this);
        }
    }
}
