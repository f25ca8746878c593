using System;
using System.Linq;
using CYVIVO;
using CYVIVO.MetaModel.View;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Wpf;
using CYVIVO.Common.Stocks;
using System.Linq.Expressions;
using CYVIVO.Items;
using CYVIVO.Items.Wpf;
using CYVIVO.ESOP.Wpf;
using CYVIVO.Customer;
using CYVIVO.Customer.Wpf;
using CYVIVO.Common.Wpf;
using CYVIVO.Contracts;
using CYVIVO.Contracts.Wpf;
using CYVIVO.MES.Wpf.Lots;
using CYVIVO.MES.Repairs;
using CYVIVO.Wpf.Common;
using CYVIVO.MES.Repairs.Wpf;
using CYVIVO.MES.Wpf.Tasking;
using CYVIVO.Barcodes;
using CYVIVO.Barcodes.Wpf;
using CYVIVO.MES.Equipments;
using CYVIVO.MES.Equipments.Wpf;
using CYVIVO.MES.Wpf.Tasking.GSF;
using CYVIVO.Security;
using CYVIVO.Common.SMT;
using CYVIVO.MES.Wpf;
using System.Windows;
using DevExpress.Xpf.Editors;
using CYVIVO.Wpf.Editors;
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.LayoutControl;
using DevExpress.Xpf.Core.Serialization;
using System.Windows.Markup;
using DevExpress.Xpf.Grid.Hierarchy;
using DevExpress.Xpf.Core.Native;
using System.Windows.Markup.Primitives;
using CYVIVO.Common.Auth;
using CYVIVO.Common.UserSettings;
using CYVIVO.Wpf.Util;
using System.Windows.Controls;
using CYVIVO.Wpf.Main;
using CYVIVO.MES.Wpf.Equipments;
using CYVIVO.Wpf.MES;
using CYVIVO.MES.MESInterface.Wpf;
using CYVIVO.Wpf.ItemSQL.Models;
using CYVIVO.Wpf.ItemSQL;
using CYVIVO.Common.Models;
using System.Runtime.CompilerServices;
using CYVIVO.Barcodes.Api;
using Stimulsoft.Report.Dictionary;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
    /// <summary>
    /// 标记序列号SN检验明细表
    /// </summary>
    [Serializable]
    [CYVIVO.RootEntity]
    [CYVIVO.ObjectModel.Label("生产检验采集明细")]
    public class MarkSnInspectionSnViewModel : CYVIVO.Domain.ViewModel
    {
        #region 属性定义
        /// <summary>
        /// 序号
        /// </summary>
        [CYVIVO.ObjectModel.Label("序号")]
        public static readonly CYVIVO.Domain.Property<int> IndexProperty = CYVIVO.Domain.P<MarkSnInspectionSnViewModel>.Register(e => e.Index);
        /// <summary>
        /// Row number for display; it is set by whoever fills the list.
        /// </summary>
        public int Index
        {
            get { return GetProperty(IndexProperty); }
            set { SetProperty(IndexProperty, value); }
        }

        /// <summary>
        /// 序列号
        /// </summary>
        [CYVIVO.ObjectModel.Label("序列号")]
        public static readonly CYVIVO.Domain.Property<System.String> SnProperty = CYVIVO.Domain.P<MarkSnInspectionSnViewModel>.Register(e => e.Sn);
        /// <summary>
        /// Inspected serial number.
        /// </summary>
        public System.String Sn
        {
            get { return GetProperty(SnProperty); }
            set { SetProperty(SnProperty, value); }
        }

        /// <summary>
        /// 关联序列号
        /// </summary>
        [CYVIVO.ObjectModel.Label("关联序列号")]
        public static readonly CYVIVO.Domain.Property<System.String> LinkSnProperty = CYVIVO.Domain.P<MarkSnInspectionSnViewModel>.Register(e => e.LinkSn);
        /// <summary>
        /// Serial linked to Sn. It is editable in the SnListView grid and read-only in the details
        /// view.
        /// </summary>
        public System.String LinkSn
        {
            get { return GetProperty(LinkSnProperty); }
            set { SetProperty(LinkSnProperty, value); }
        }
        /// <summary>
        /// 检验结果
        /// </summary>
        [CYVIVO.ObjectModel.Label("检验结果")]
        public static readonly CYVIVO.Domain.Property<CYVIVO.Common.InspectionResult?> InspectionResultProperty = CYVIVO.Domain.P<MarkSnInspectionSnViewModel>.Register(e => e.InspectionResult);
        /// <summary>
        /// Nullable so a serial without an inspection result shows blank instead of a default enum
        /// value.
        /// </summary>
        public CYVIVO.Common.InspectionResult? InspectionResult
        {
            get { return GetProperty(InspectionResultProperty); }
            set { SetProperty(InspectionResultProperty, value); }
        }

        /// <summary>
        /// Composition list: the standard detail rows belong to this serial and go with it on save
        /// or delete.
        /// </summary>
        public static readonly CYVIVO.Domain.ListProperty<CYVIVO.Domain.EntityList<MarkSnStandardDetailViewModel>> MarkSnStandardDetailViewModelListProperty = CYVIVO.Domain.P<MarkSnInspectionSnViewModel>.RegisterList(e => e.MarkSnStandardDetailViewModelList, new ListPropertyMeta { HasManyType = CYVIVO.Domain.HasManyType.Composition });
        /// <summary>
        /// Loaded lazily on first access, so reading it can trigger a fetch.
        /// </summary>
        public CYVIVO.Domain.EntityList<MarkSnStandardDetailViewModel> MarkSnStandardDetailViewModelList
        {
            // Read-only accessor; callers change the list contents, never replace the list.
            get { return GetLazyList(MarkSnStandardDetailViewModelListProperty); }
        }

        #endregion
    }
}
