/*
 * Models the INF_PROD_FAMILY product-family intermediate table as a root entity with two string
 * fields, Code and Name. Each field is registered as a static Property<string> and accessed
 * through GetProperty/SetProperty, and ProductFamilyInfConfig maps the table, maps all properties
 * and enables phantoms.
 */
using CYVIVO;
using CYVIVO.Domain;
using System;
using System.Linq.Expressions;
using CYVIVO.MetaModel;

using CYVIVO.ObjectModel;
using CYVIVO.Resources;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download
{
    /// <summary>
    /// 产品族中间表
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [LabelAttribute("产品族中间表")]
    public class ProductFamilyInf : DownloadBaseEntity
    {
        /// <summary>
        /// Code的属性
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<ProductFamilyInf>.Register(e => e.Code);
        /// <summary>
        /// 编码
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// Name的属性
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<ProductFamilyInf>.Register(e => e.Name);
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            // Name has neither a MaxLength nor a column-length override, unlike ItemInf.Name, so
            // its length comes only from MapAllProperties.
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
    }

    internal class ProductFamilyInfConfig : CYVIVO.MetaModel.EntityConfig<ProductFamilyInf>
    {
        protected override void ConfigMeta()
        {
            // Maps to INF_PROD_FAMILY, and every registered property gets a column with no
            // per-property changes.
            Meta.MapTable("INF_PROD_FAMILY").MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
}
