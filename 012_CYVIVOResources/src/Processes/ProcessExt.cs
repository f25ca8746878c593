/*
 * Defines a process entity with a code and a name, mapped to TECH_PROCESS and referenced by id
 * from the pull-configuration entities. Both values are required, limited to 40 characters and
 * checked for duplicates, and queries search on Code and Name.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Resources.Processes
{
    /// <summary>
    /// 工序扩展模型
    /// </summary>
    [RootEntity, Label("工序"), DisplayMember("Name"), QueryMembers(nameof(Code), nameof(Name))]
    [Serializable]
    public class ProcessExt : DataEntity
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ProcessExt() { }

        /// <summary>
        /// 编码属性
        /// </summary>
        [Required, MaxLength(40), NotDuplicate]
        [Label("编码")]
        public static readonly Property<String> CodeProperty = P<ProcessExt>.Register(e => e.Code);

        /// <summary>
        /// 编码
        /// </summary>
        public String Code
        {
            // Follows the same registered-property pattern as Name, with the framework storing the
            // value behind CodeProperty.
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称属性
        /// </summary>
        [Required, MaxLength(40), NotDuplicate]
        [Label("名称")]
        public static readonly Property<String> NameProperty = P<ProcessExt>.Register(e => e.Name);

        /// <summary>
        /// 名称
        /// </summary>
        public String Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
    }

    /// <summary>
    /// 工序扩展模型的配置类型
    /// </summary>
    internal class ProcessExtConfig : EntityConfig<ProcessExt>
    {
        /// <summary>
        /// 配置实体元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("TECH_PROCESS").MapAllProperties();

            // Adds a database index on the Name column only; Code gets no index here.
            Meta.Property(ProcessExt.NameProperty).ColumnMeta.HasIndex();

            // Enables phantoms after the mapping and index setup.
            Meta.EnablePhantoms();
        }
    }
}
