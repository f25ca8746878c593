/*
 * Holds the result of a bias analysis as a root entity that adds no fields to
 * MsaAnalysisResultBase; it maps to table MSA_DEV_ANY_RST with phantoms enabled. Bills point to it
 * through ResultId.
 */
using System;
using System.ComponentModel.DataAnnotations;
using CYVIVO.MetaModel;
using CYVIVO.MSA.Common;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;

namespace CYVIVO.MSA.DeviationAnalysis
{
    [Serializable]
    [RootEntity]
    [Label("偏移分析结果")]
    public class DeviationAnalysisResult : MsaAnalysisResultBase
    {
    }

    class DeviationAnalysisResultConfig : EntityConfig<DeviationAnalysisResult>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("MSA_DEV_ANY_RST").MapAllProperties();
            Meta.EnablePhantoms();
            
        }
    }
}
