/*
 * Defines the shared parameter for portal download jobs: a single flag that says whether to fill
 * the staging (interface) table before moving data on. Jobs receive it as a plain object, cast it,
 * and read the flag. The flag is a managed property, so its static registration is the key both
 * accessors go through. Two view configurations, one for web and one for WPF, show it in the
 * search box, table and form.
 */
using System;
using System.Security.Cryptography;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Common.Schdules;
using CYVIVO.ZalreFen.InfDataEntitys;
using CYVIVO.ZalreFen.InfDataEntitys.Download;
using CYVIVO.ZalreFen.Potral.Download.Items;

namespace CYVIVO.ZalreFen.Job.Portal.Common
{
    /// <summary>
    /// 通用参数实体
    /// </summary>
    [Serializable]
    [RootEntity]
    public class DLCommonParameter : JobParameter
    {
        /// <summary>
        /// 是否下载中间表
        /// </summary>
        [Label("是否下载中间表")]
        public static readonly Domain.Property<bool> IsDownloadInfProperty = P<DLCommonParameter>.Register(e => e.IsDownloadInf);

        /// <summary>
        /// 是否下载中间表
        /// </summary>
        public bool IsDownloadInf
        {
            // Reads through the registered property key; the class has no backing field for it.
            get { return this.GetProperty(IsDownloadInfProperty); }
            set { this.SetProperty(IsDownloadInfProperty, value); }
        }
    }

    /// <summary>
    /// The web and WPF configurations hold the same display settings, so a change to one usually
    /// needs the same change in the other.
    /// </summary>
    internal class DLCommonParameterWebViewConfig : WebViewConfig<DLCommonParameter>
    {
        protected override void ConfigView()
        {
            View.Property(p => p.IsDownloadInf).Show(ShowInWhere.SearchBox | ShowInWhere.Table | ShowInWhere.Form);
        }
    }

    internal class DLCommonParameterWPFViewConfig : WPFViewConfig<DLCommonParameter>
    {
        protected override void ConfigView()
        {
            View.Property(p => p.IsDownloadInf).Show(ShowInWhere.SearchBox | ShowInWhere.Table | ShowInWhere.Form);
        }
    }
}
