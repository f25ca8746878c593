/*
 * Declares a root entity that holds one string of chart information and maps all its properties to
 * the MsaAnalysisResultBase table. The ChartInfo column is given length MAX, so it is not held to
 * a fixed length, and phantoms are enabled on the same metadata after the mapping.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MSA.Common
{
    /// <summary>
    /// 分析结果基类
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("MSA分析结果基类")]
    public class MsaAnalysisResultBase : DataEntity
    {
        [Label("分析结果")]
        public static readonly Property<string> ChartInfoProperty =
           P<MsaAnalysisResultBase>.Register(e => e.ChartInfo);

        public string ChartInfo
        {
            get { return GetProperty(ChartInfoProperty); }
            set { SetProperty(ChartInfoProperty, value); }
        }
    }

    internal class MsaAnalysisResultBaseConfig : EntityConfig<MsaAnalysisResultBase>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("MsaAnalysisResultBase").MapAllProperties();
            Meta.Property(MsaAnalysisResultBase.ChartInfoProperty).ColumnMeta.HasLength("MAX");
            EntityMetaPhantomExtension.EnablePhantoms(Meta);
        }
    }
}
