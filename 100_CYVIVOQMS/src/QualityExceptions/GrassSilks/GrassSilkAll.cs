/*
 * Maps the grass silk quality exception entity and its daily report variant GrassSilkAll to the
 * same table, both with phantoms enabled. GrassSilkAll adds a ShowFactoryName property with no
 * column. Its criteria type fetches rows through GrassSilkController.QueryAllData.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
namespace CYVIVO.QMS.QualityExceptions.GrassSilks
{
    /// <summary>
    /// 草丝 - 映射表
    /// </summary>
    class GrassSilkConfig : CYVIVO.MetaModel.EntityConfig<GrassSilk>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("QUALITY_EXCEPTIONS_GRASS_SILK").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
    /// <summary>
    /// 质量异常清单-草丝日报(AFR)
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("质量异常清单-草丝日报")]
    [ConditionQueryType(typeof(GrassSilkAllCriteria))]
    public class GrassSilkAll : GrassSilk
    {
        [Label("工厂")]
        public static readonly CYVIVO.Domain.Property<string> ShowFactoryNameProperty =
            CYVIVO.Domain.P<GrassSilkAll>.Register(e => e.ShowFactoryName);
        public string ShowFactoryName
        {
            get { return this.GetProperty(ShowFactoryNameProperty); }
            set { this.SetProperty(ShowFactoryNameProperty, value); }
        }
    }
    class GrassSilkAllConfig : CYVIVO.MetaModel.EntityConfig<GrassSilkAll>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("QUALITY_EXCEPTIONS_GRASS_SILK").MapAllProperties();
            // Runs after MapAllProperties so that ShowFactoryName, which that call just mapped, is
            // kept out of the shared table's columns.
            this.Meta.Property(GrassSilkAll.ShowFactoryNameProperty).DontMapColumn();
            this.Meta.EnablePhantoms();
        }
    }
    /// <summary>
    /// 草丝 - 查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("质量异常清单-草丝日报查询实体")]
    public class GrassSilkAllCriteria : GrassSilkCriteria
    {
        protected override CYVIVO.Domain.EntityList Fetch()
        {
            // AppRuntime.Service is cast to IServiceResolver to reach Resolve, and the criteria
            // passes itself so the controller reads its filter values.
            return ((CYVIVO.Services.IServiceResolver)AppRuntime.Service).Resolve<GrassSilkController>().QueryAllData(this);
        }
    }
}
