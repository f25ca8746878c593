/*
 * Stores one signing-requirement record as a DataEntity: the command key, the entity type and
 * name, the parent entity's type and name, the platform, and whether the creator may sign. Each
 * value is a managed property registered statically and reached only through GetProperty and
 * SetProperty, with no C# backing field.
 */
using System;
using CYVIVO.Common.Platform;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.Core.Common
{
    /// <summary>
    /// 签名命令配置（基础）：哪个平台、哪个实体（及父实体）的哪个命令需要签名；各模块的签名配置由此派生
    /// </summary>
    [Serializable]
    [Label("签名命令配置")]
    public class SignCmdPermission : DataEntity
    {
        /// <summary>
        /// Registered once per type; the lambda binds this Property object to the OperationKey CLR
        /// property, and the Label text is what the UI shows for it.
        /// </summary>
        [Label("命令")]
        public static readonly Property<string> OperationKeyProperty = P<SignCmdPermission>.Register(e => e.OperationKey);
        public string OperationKey
        {
            // Reads and writes must go through the registered Property object, since the value
            // lives in the entity's property store rather than in a field.
            get { return GetProperty(OperationKeyProperty); }
            set { SetProperty(OperationKeyProperty, value); }
        }

        /// <summary>
        /// The parent entity is described by its own type and name strings, kept apart from the
        /// entity's type and name below.
        /// </summary>
        [Label("父实体类型")]
        public static readonly Property<string> ParentEntityTypeProperty = P<SignCmdPermission>.Register(e => e.ParentEntityType);
        public string ParentEntityType
        {
            get { return GetProperty(ParentEntityTypeProperty); }
            set { SetProperty(ParentEntityTypeProperty, value); }
        }

        [Label("父实体名称")]
        public static readonly Property<string> ParentEntityNameProperty = P<SignCmdPermission>.Register(e => e.ParentEntityName);
        public string ParentEntityName
        {
            get { return GetProperty(ParentEntityNameProperty); }
            set { SetProperty(ParentEntityNameProperty, value); }
        }

        [Label("实体类型")]
        public static readonly Property<string> EntityTypeProperty = P<SignCmdPermission>.Register(e => e.EntityType);
        public string EntityType
        {
            get { return GetProperty(EntityTypeProperty); }
            set { SetProperty(EntityTypeProperty, value); }
        }

        [Label("实体名称")]
        public static readonly Property<string> EntityNameProperty = P<SignCmdPermission>.Register(e => e.EntityName);
        public string EntityName
        {
            get { return GetProperty(EntityNameProperty); }
            set { SetProperty(EntityNameProperty, value); }
        }

        /// <summary>
        /// Platform is held as an enum value, unlike the string-typed entity and parent fields
        /// above.
        /// </summary>
        [Label("平台")]
        public static readonly Property<Platform> PlatformProperty = P<SignCmdPermission>.Register(e => e.Platform);
        public Platform Platform
        {
            get { return GetProperty(PlatformProperty); }
            set { SetProperty(PlatformProperty, value); }
        }

        /// <summary>
        /// A plain bool; like every property here, its registration gives no explicit default.
        /// </summary>
        [Label("允许创建人签名")]
        public static readonly Property<bool> IsAllowCreaterProperty = P<SignCmdPermission>.Register(e => e.IsAllowCreater);
        public bool IsAllowCreater
        {
            get { return GetProperty(IsAllowCreaterProperty); }
            set { SetProperty(IsAllowCreaterProperty, value); }
        }
    }
}
