/*
 * A view model row for serial-number inspection collection. Each instance holds a serial number
 * Sn, a linked serial LinkSn, an optional InspectionResult and an owned list of
 * MarkSnStandardDetailViewModel children. It derives from ViewModel rather than Entity, and its
 * values go through statically registered Property objects with GetProperty/SetProperty. The child
 * list has no setter and is reached only through GetLazyList. The SnListView layout shows that
 * child list beside each row.
 */
using System;
using System.Linq;
using CYVIVO;
using CYVIVO.MetaModel.View;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Wpf;
using System.Linq.Expressions;
using CYVIVO.Items;
using CYVIVO.Wpf.Common;
using CYVIVO.Barcodes;
using CYVIVO.Security;
using System.Windows;
using DevExpress.Xpf.Editors;
using CYVIVO.Wpf.Editors;
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Grid;
using System.Windows.Markup;
using System.Windows.Markup.Primitives;
using System.Windows.Controls;
using CYVIVO.Wpf.MES;
using System.Runtime.CompilerServices;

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
        /// Index is registered, but none of the view layouts configured for this type declares it.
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
        /// InspectionResult is nullable, so null means no result has been set for this serial.
        /// </summary>
        public CYVIVO.Common.InspectionResult? InspectionResult
        {
            get { return GetProperty(InspectionResultProperty); }
            set { SetProperty(InspectionResultProperty, value); }
        }

        /// <summary>
        /// The child list is declared with HasManyType.Composition, so the detail rows are owned
        /// parts of this row and not shared references.
        /// </summary>
        public static readonly CYVIVO.Domain.ListProperty<CYVIVO.Domain.EntityList<MarkSnStandardDetailViewModel>> MarkSnStandardDetailViewModelListProperty = CYVIVO.Domain.P<MarkSnInspectionSnViewModel>.RegisterList(e => e.MarkSnStandardDetailViewModelList, new ListPropertyMeta { HasManyType = CYVIVO.Domain.HasManyType.Composition });
        public CYVIVO.Domain.EntityList<MarkSnStandardDetailViewModel> MarkSnStandardDetailViewModelList
        {
            // There is no setter. The list instance comes from GetLazyList, so callers change its
            // contents rather than replacing it.
            get { return GetLazyList(MarkSnStandardDetailViewModelListProperty); }
        }

        #endregion
    }
}
