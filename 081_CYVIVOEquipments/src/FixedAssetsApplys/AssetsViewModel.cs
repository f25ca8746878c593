/*
 * A query view model for picking fixed assets, carrying an asset's code, name and residual value
 * in RMB. Each value lives in a static managed property registered with P<AssetsViewModel>, and
 * the CLR property beside it only reads and writes through that registration. DisplayMember makes
 * AssetsCode the text that stands for a row.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;

namespace CYVIVO.Equipments.FixedAssetsApplys
{
    /// <summary>
    /// 资产选择
    /// </summary>
    [Serializable, RootEntity, CriteriaQuery]
    [Label("资产选择")]
    [DisplayMember(nameof(AssetsCode))]
    public class AssetsViewModel: ViewModel 
    {
        /// <summary>
        /// 资产编码
        /// </summary>
        [Label("资产编码")]
        public static readonly Property<string> AssetsCodeProperty = P<AssetsViewModel>.Register(e => e.AssetsCode);

        public string AssetsCode
        {
            // The value is read from the managed-property store rather than a backing field, so
            // anything set through SetProperty, including the framework, is seen here.
            get { return GetProperty(AssetsCodeProperty); }
            set { SetProperty(AssetsCodeProperty, value); }
        }

        /// <summary>
        /// 资产名称
        /// </summary>
        [Label("资产名称")]
        public static readonly Property<string> AssetsNameProperty = P<AssetsViewModel>.Register(e => e.AssetsName);

        public string AssetsName
        {
            get { return GetProperty(AssetsNameProperty); }
            set { SetProperty(AssetsNameProperty, value); }
        }

        /// <summary>
        /// 残值RMB
        /// </summary>
        [Label("资产残值")]
        public static readonly Property<decimal?> RmbValueProperty = P<AssetsViewModel>.Register(e => e.RmbValue);

        /// <summary>
        /// Nullable, so an asset with no recorded residual value reads as null rather than zero.
        /// </summary>
        public decimal? RmbValue
        {
            get { return GetProperty(RmbValueProperty); }
            set { SetProperty(RmbValueProperty, value); }
        }
    }
}
