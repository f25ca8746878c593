using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.DashboardDemo
{
    /// <summary>
    /// 出库管理看板
    /// WMS仓储看板
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("出库管理看板")]
    public class DemoOutStorage : ViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DemoOutStorage"/> class.
        /// </summary>
        public DemoOutStorage()
        {
        }

        #region Properties

        #region Name

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<String> NameProperty = P<DemoOutStorage>.Register(e => e.Name);

        /// <summary>
        /// Gets or sets 名称。
        /// </summary>
        public String Name
        {
            // This view model holds nothing but a Name. It has no table mapping, so the value is
            // never written to the database.
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        #endregion Name

        #endregion Properties
    }
}
