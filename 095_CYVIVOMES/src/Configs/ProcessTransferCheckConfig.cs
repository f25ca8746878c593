/*
 * Defines a global setting, keyed by resource warehouse, that says whether the process handover
 * check runs, together with the warehouse entity it is keyed on. The config class hands out one
 * shared value object, and that value stores a single bool and shows it as text. Warehouses are
 * built from WIP resources by copying their id, code and name. They are looked up by id through
 * the repository.
 */
using CYVIVO.Services;
using System;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Common.Configs;
using CYVIVO.Diagnostics;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.Configs
{
    /// <summary>
    /// 工序交接校验配置
    /// </summary>
    [DisplayName("工序交接校验配置")]
    [Description("用于配置是否进行工序交接校验（默认不校验）")]
    public class ProcessTransferCheckConfig : GlobalCategoryConfig<ResourceWarehouse, ProcessTransferCheckConfigValue>
    {
        /// <summary>
        /// Returns the same instance on every read; it is created once, together with the config
        /// object.
        /// </summary>
        public override ProcessTransferCheckConfigValue DefaultValue => defaultValue;
        private readonly ProcessTransferCheckConfigValue defaultValue = new ProcessTransferCheckConfigValue();
    }

    /// <summary>
    /// 工序交接校验配置值
    /// </summary>
    [Serializable]
    [RootEntity]
    public class ProcessTransferCheckConfigValue : ConfigValue
    {
        [Label("校验工序交接")] public static readonly Property<bool> IsCheckProperty = P<ProcessTransferCheckConfigValue>.Register(e => e.IsCheck);
        public bool IsCheck { get => GetProperty(IsCheckProperty); set => SetProperty(IsCheckProperty, value); }

        public override string Display()
        {
            // bool.ToString gives "True" or "False", so that is the text shown for this setting.
            return this.IsCheck.ToString();
        }
    }

    [Serializable]
    [RootEntity]
    [Label("资源仓库")]
    [CYVIVO.ObjectModel.DisplayMember(nameof(Name))]
    public class ResourceWarehouse : Domain.StringEntity
    {
        public ResourceWarehouse()
        {
        }

        /// <summary>
        /// Scans every warehouse in the repository and compares ids as text, which matches how the
        /// internal constructor stores resource.Id as a string; for a resourceId of 12.0 the text
        /// is "12". Returns null when nothing matches.
        /// </summary>
        public static ResourceWarehouse Find(double resourceId)
        {
            return RepositoryFactory.Concrete<ResourceWarehouseRepository>().AllData
                .Where(p => p.GetId().ToString() == resourceId.ToString()).FirstOrDefault();
        }

        internal ResourceWarehouse(Resources.WipResources.WipResource resource)
        {
            this.Id = resource.Id.ToString();
            this.Code = resource.Code;
            this.Name = resource.Name;
        }

        [Label("编码")]
        public static readonly CYVIVO.Domain.Property<string> CodeProperty = P<ResourceWarehouse>.Register(e => e.Code);
        public string Code { get => GetProperty(CodeProperty); set => SetProperty(CodeProperty, value); }

        [Label("名称")]
        public static readonly CYVIVO.Domain.Property<string> NameProperty = P<ResourceWarehouse>.Register(e => e.Name);
        public string Name { get => GetProperty(NameProperty); set => SetProperty(NameProperty, value); }

    }


    internal class ResourceWarehouseConfig : EntityConfig<ResourceWarehouse>
    {
        protected override void ConfigMeta()
        {
        }
    }


}
