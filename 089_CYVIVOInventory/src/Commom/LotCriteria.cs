/*
 * Holds the query parameters for listing lots. Each property is a registered managed property, and
 * Fetch passes the whole object to LotController.GetLots, which trims the values and applies
 * whichever ones are set.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.Inventory.Commom
{
    /// <summary>
    /// 批次查询条件
    /// </summary>
    [Serializable]
    [QueryEntity]
    public class LotCriteria : Criteria
    {
        #region Property

        [Label("批次号")]
        public static readonly Property<string> CodeProperty = P<LotCriteria>.Register(e => e.Code);
        public string Code
        {
            get => GetProperty(CodeProperty);
            set => SetProperty(CodeProperty, value);
        }

        /// <summary>
        /// Nullable, so when no item is set the lot query is not filtered by item.
        /// </summary>
        [Label("物料")]
        public static readonly Property<double?> ItemIdProperty = P<LotCriteria>.Register(e => e.ItemId);
        public double? ItemId
        {
            get => GetProperty(ItemIdProperty);
            set => SetProperty(ItemIdProperty, value);
        }

        [Label("生产批次")]
        public static readonly Property<string> LotAtt04Property = P<LotCriteria>.Register(e => e.LotAtt04);
        public string LotAtt04
        {
            get => GetProperty(LotAtt04Property);
            set => SetProperty(LotAtt04Property, value);
        }

        /// <summary>
        /// The controller compares this exactly and does not trim it, unlike Code and LotAtt04.
        /// </summary>
        [Label("货主")]
        public static readonly Property<string> StorerCodeProperty = P<LotCriteria>.Register(e => e.StorerCode);
        public string StorerCode
        {
            get => GetProperty(StorerCodeProperty);
            set => SetProperty(StorerCodeProperty, value);
        }

        #endregion

        /// <summary>
        /// Resolves LotController from the application's service container on each fetch and passes
        /// this object to it, PagingInfo included.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<LotController>().GetLots(this);
        }
    }
}
