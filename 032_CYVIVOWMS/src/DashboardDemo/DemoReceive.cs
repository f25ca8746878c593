using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.DashboardDemo
{
    /// <summary>
    /// 仓库收料看板
    /// WMS仓储看板
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("仓库收料看板")]
    public class DemoReceive : ViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DemoReceive"/> class.
        /// </summary>
        public DemoReceive()
        {
        }

        #region Properties

        #region Name

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<String> NameProperty = P<DemoReceive>.Register(e => e.Name);

        /// <summary>
        /// Gets or sets 名称。
        /// </summary>
        public String Name
        {
            // This receiving screen model carries only a Name. No EntityConfig maps it to a table,
            // so the value exists only in memory.
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        #endregion Name

        #endregion Properties
    }
}
