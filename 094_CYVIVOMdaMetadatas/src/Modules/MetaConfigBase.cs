/*
 * Abstract root entity holding the fields shared by module configuration records: a key, a display
 * label and an entity type name. Each value is stored through a registered static property rather
 * than a plain field. CmdConfig derives from it, and its mapping sets column lengths for all
 * three.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Mda.Metadatas.Modules
{
    /// <summary>
    /// 管理模块表种数据的基类
    /// </summary>
    [Serializable, RootEntity]
    [Label("元数据配置基类")]
    public abstract class MetaConfigBase : CYVIVO.Domain.DataEntity
    {


        /// <summary>
        /// 模块键
        /// </summary>
        [MaxLength(240)]
        [Label("模块键")]
        public static readonly CYVIVO.Domain.Property<string> KeyProperty = P<MetaConfigBase>.Register(e => e.Key);
        public string Key
        {
            get { return GetProperty(KeyProperty); }
            set { SetProperty(KeyProperty, value); }
        }

        /// <summary>
        /// 显示名称
        /// </summary>
        [MaxLength(1000)]
        [Label("显示名称")]
        public static readonly CYVIVO.Domain.Property<string> LabelProperty = P<MetaConfigBase>.Register(e => e.Label);
        public string Label
        {
            get { return GetProperty(LabelProperty); }
            set { SetProperty(LabelProperty, value); }
        }

        /// <summary>
        /// 实体类型
        /// </summary>
        [Label("实体类型")]
        public static readonly CYVIVO.Domain.Property<string> EntityTypeProperty = P<MetaConfigBase>.Register(e => e.EntityType);
        /// <summary>
        /// Unlike Key and Label it carries no MaxLength attribute; CmdConfigConfig sets its column
        /// to 240.
        /// </summary>
        public string EntityType
        {
            get { return GetProperty(EntityTypeProperty); }
            set { SetProperty(EntityTypeProperty, value); }
        }
    }
}
