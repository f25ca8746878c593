/*
 * Defines a key/value configuration entity mapped to table BD_KEY_VALUE_CONFIG. Key is required
 * and marked not-duplicate, Value is required, and Description is optional. Its entity config maps
 * all registered properties to that table and switches off organisation data permission for these
 * rows.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain.Validation;
using System.Security.Cryptography;
using CYVIVO.Domain.Serialization.Json;
using System.Xml.Serialization;
using CYVIVO.MetaModel;

namespace CYVIVO.Common.Configs.KeyValue
{
    /// <summary>
    /// 键值对配置
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("键值对配置")]
    [DisplayMember("Key")]
    public class KeyValueConfig : StringEntity
    {
        /// <summary>
        /// 键 属性字段
        /// </summary>
        [Required]
        [NotDuplicate]
        [Label("键")]
        public static readonly Property<string> KeyProperty = P<KeyValueConfig>.Register(e => e.Key);
        /// <summary>
        /// 键
        /// </summary>
        public string Key
        {
            get { return GetProperty(KeyProperty); }
            set { SetProperty(KeyProperty, value); }
        }
        /// <summary>
        /// 值 属性字段
        /// </summary>
        [Required]
        [Label("值")]
        public static readonly Property<string> ValueProperty = P<KeyValueConfig>.Register(e => e.Value);
        /// <summary>
        /// 值
        /// </summary>
        public string Value
        {
            get { return GetProperty(ValueProperty); }
            set { SetProperty(ValueProperty, value); }
        }
        /// <summary>
        /// 描述 属性字段
        /// </summary>
        [Label("描述")]
        public static readonly Property<string> DescriptionProperty = P<KeyValueConfig>.Register(e => e.Description);
        /// <summary>
        /// 描述
        /// </summary>
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }
    }

    /// <summary>
    /// Table metadata for KeyValueConfig: the table name plus organisation data permission turned
    /// off.
    /// </summary>
    internal class KeyValueConfigEntityConfig : EntityConfig<KeyValueConfig>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every property registered on KeyValueConfig (Key, Value,
            // Description) to the table named in MapTable.
            Meta.MapTable("BD_KEY_VALUE_CONFIG").MapAllProperties(); //映射表名

            //禁用组织数据权限
            Meta.DisableInvOrg();
        }
    }

}
