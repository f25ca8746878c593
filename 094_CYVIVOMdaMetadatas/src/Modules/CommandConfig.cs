/*
 * Defines the persisted command configuration entity, which adds an admin-only flag and a link to
 * a ModuleViewConfig on top of the Key, Label and EntityType fields it inherits from
 * MetaConfigBase. CmdConfigConfig maps it to the SYS_CMD_CONFIG table and sets explicit column
 * lengths for the three inherited string fields.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using System;

namespace CYVIVO.Mda.Metadatas.Modules
{
    [Serializable, ChildEntity]
    [Label("命令配置")]
    public class CmdConfig : MetaConfigBase
    {


        /// <summary>
        /// 只允许管理员执行
        /// </summary>
        [Label("是否管理员专有")]
        public static readonly CYVIVO.Domain.Property<bool?> IsOnlyAdminProperty = P<CmdConfig>.Register(e => e.IsOnlyAdmin);

        /// <summary>
        /// Nullable, so a stored command can leave the flag unset instead of holding true or false.
        /// </summary>
        public bool? IsOnlyAdmin
        {
            get { return GetProperty(IsOnlyAdminProperty); }
            set { SetProperty(IsOnlyAdminProperty, value); }
        }



        public static readonly CYVIVO.Domain.IRefIdProperty ModuleViewConfigIdProperty = P<CmdConfig>.RegisterRefId(e => e.ModuleViewConfigId, CYVIVO.Domain.ReferenceType.Association);
        /// <summary>
        /// Holds the id side of the association; the getter casts the stored reference id to
        /// double.
        /// </summary>
        public double ModuleViewConfigId
        {
            get { return (double)GetRefId(ModuleViewConfigIdProperty); }
            set { SetRefId(ModuleViewConfigIdProperty, value); }
        }

        /// <summary>
        /// Registered against ModuleViewConfigIdProperty, so the entity and the id describe the
        /// same link.
        /// </summary>
        public static readonly CYVIVO.Domain.RefEntityProperty<Modules.ModuleViewConfig> ModuleViewConfigProperty = P<CmdConfig>.RegisterRef(e => e.ModuleViewConfig, ModuleViewConfigIdProperty);
        public Modules.ModuleViewConfig ModuleViewConfig
        {
            get { return GetRefEntity(ModuleViewConfigProperty); }
            set { SetRefEntity(ModuleViewConfigProperty, value); }
        }
    }
    class CmdConfigConfig : CYVIVO.MetaModel.EntityConfig<CmdConfig>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("SYS_CMD_CONFIG").MapAllProperties();
            Meta.Property(CmdConfig.KeyProperty).ColumnMeta.HasLength(240);
            Meta.Property(CmdConfig.LabelProperty).ColumnMeta.HasLength(2000);
            Meta.Property(CmdConfig.EntityTypeProperty).ColumnMeta.HasLength(240);
            Meta.DisableInvOrg();
            Meta.DisablePhantoms();
        }
    }
}
