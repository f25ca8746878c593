/*
 * Declares the QMS process entity as a subclass of the Tech process type, with its metadata set up
 * in ProcessConfig.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
namespace CYVIVO.QMS.Processes
{

    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(ProcessCriteria))]
    [Label("工序")]
    [DisplayMember("Name")]
    public partial class Process : CYVIVO.Tech.Processs.Process
    {

    }
    #region 元数据配置
    /// <summary>
    /// 模型Process的元数据配置
    /// </summary>
    /// <remarks>工序</remarks>
    internal class ProcessConfig : CYVIVO.MetaModel.EntityConfig<Process>
    {
        protected override void ConfigMeta()
        {
            // MapTable first ties the metadata to the TECH_PROCESS table, and its result is passed
            // to MapAllProperties.
            MetaExtension.MapAllProperties(MetaExtension.MapTable(this.Meta, "TECH_PROCESS"));
            EntityMetaPhantomExtension.EnablePhantoms(this.Meta);
        }
    }
    #endregion 元数据配置
}
