/*
 * Extends the common download parameter with a second flag marking portal data, for jobs that
 * forward that flag to their business-table step. The staging flag is inherited from
 * DLCommonParameter. Each view configuration here names both properties, so both show in the
 * search box, table and form on web and WPF.
 */
using CYVIVO.Common.Schdules;
using CYVIVO.Domain;
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.ZalreFen.Job.Portal.Common
{
    /// <summary>
    /// 通用参数实体
    /// </summary>
    [Serializable]
    [RootEntity]
    public class PotalDLCommonParameter : DLCommonParameter
    {
        /// <summary>
        /// 是否门户数据
        /// </summary>
        [Label("是否门户数据")]
        public static readonly Domain.Property<bool> IsPotalProperty = P<PotalDLCommonParameter>.Register(e => e.IsPotal);

        /// <summary>
        /// 是否门户数据
        /// </summary>
        public bool IsPotal
        {
            get { return this.GetProperty(IsPotalProperty); }
            set { this.SetProperty(IsPotalProperty, value); }
        }
    }

    internal class PotalDLCommonParameterWebViewConfig : WebViewConfig<PotalDLCommonParameter>
    {
        protected override void ConfigView()
        {
            // The inherited staging flag is configured again here beside the new one, with the
            // same placements the base type's own view uses.
            View.Property(p => p.IsDownloadInf).Show(ShowInWhere.SearchBox | ShowInWhere.Table | ShowInWhere.Form);
            View.Property(p => p.IsPotal).Show(ShowInWhere.SearchBox | ShowInWhere.Table | ShowInWhere.Form);
        }
    }

    internal class PotalDLCommonParameterWPFViewConfig : WPFViewConfig<PotalDLCommonParameter>
    {
        protected override void ConfigView()
        {
            View.Property(p => p.IsDownloadInf).Show(ShowInWhere.SearchBox | ShowInWhere.Table | ShowInWhere.Form);
            View.Property(p => p.IsPotal).Show(ShowInWhere.SearchBox | ShowInWhere.Table | ShowInWhere.Form);
        }
    }
}
