/*
 * Root entity holding a single script string, mapped to the MDA_SCRIPT table with phantoms
 * enabled. Unlike the extension field on views, the script carries no MaxLength attribute.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Mda.Metadatas.Views
{
    /// <summary>
    /// 元数据
    /// </summary>
    [Serializable, RootEntity]
    [Label("脚本元数据")]
    public class ScriptMetadaata : CYVIVO.Domain.DataEntity
    {
        #region 构造函数

        public ScriptMetadaata() { }
        #endregion

        [Label("脚本")]
        public static readonly CYVIVO.Domain.Property<string> ScriptProperty = P<ScriptMetadaata>.Register(e => e.Script);

        public string Script
        {
            get { return GetProperty(ScriptProperty); }
            set { SetProperty(ScriptProperty, value); }
        }

    }

    /// <summary>
    /// 元数据配置
    /// </summary>
    class ScriptMetadaataConfig : CYVIVO.MetaModel.EntityConfig<ScriptMetadaata>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("MDA_SCRIPT").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
