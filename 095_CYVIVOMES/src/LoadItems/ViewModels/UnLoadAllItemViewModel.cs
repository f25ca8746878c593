/*
 * Root view model for one-click unloading. It holds the load item to act on and a boolean saying
 * whether to unload it. Both values are kept in properties registered through
 * P<UnloadAllItemViewModel>.Register.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO;
using CYVIVO.Services;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.SilkWorkOrders;

namespace CYVIVO.MES.LoadItems.ViewModels
{
    [Serializable]
    [RootEntity]
    [Label("一键下料视图模型")]
    public class UnloadAllItemViewModel : ViewModel
    {
        #region PropertyRegion

        #region LoadItem
        [Label("上料")]

        public static readonly Property<LoadItem> LoadItemProperty = P<UnloadAllItemViewModel>.Register(e => e.LoadItem);
        /// <summary>
        /// Backed by the registered LoadItemProperty key rather than a field, so reads and writes
        /// go through GetProperty and SetProperty.
        /// </summary>
        public LoadItem LoadItem
        {
            get { return GetProperty(LoadItemProperty); }
            set { this.SetProperty(LoadItemProperty, value); }
        }
        #endregion

        #region IsLoadItem
        [Label("是否下料")]

        public static readonly Property<bool> IsLoadItemProperty = P<UnloadAllItemViewModel>.Register(e => e.IsLoadItem);
        public bool IsLoadItem
        {
            get { return GetProperty(IsLoadItemProperty); }
            set { SetProperty(IsLoadItemProperty, value); }
        }
        #endregion
        #endregion
    }
}
