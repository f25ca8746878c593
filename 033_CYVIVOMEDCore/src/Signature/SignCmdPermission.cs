/*
 * Declares the signature-command permission root entity. It adds no members to its base class and
 * only attaches metadata: SignCmdPermissionCriteria as its condition query type, plus a display
 * label. Its config maps it to SIGN_CMD_PERMISSION and gives OperationKey, ParentEntityType and
 * EntityType an explicit length of 240. Together with Platform, those three fields form the
 * permission key that the controller matches on.
 */
using CYVIVO;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Platform;
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;
using CYVIVO.Domain.Validation;
using CYVIVO.Log;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;

namespace CYVIVO.MED.Core.Signature
{
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(SignCmdPermissionCriteria))]
    [Label("签名模块配置")]
    public class SignCmdPermission : CYVIVO.Core.Common.SignCmdPermission
    {
    }

    // Meta config model for above entity
    internal class SignCmdPermissionConfig : EntityConfig<SignCmdPermission>
    {
        protected override void ConfigMeta()
        {
            //映射列和表
            Meta.MapTable("SIGN_CMD_PERMISSION").MapAllProperties();
            Meta.Property(p => p.OperationKey).ColumnMeta.HasLength(240);
            Meta.Property(p => p.ParentEntityType).ColumnMeta.HasLength(240);
            Meta.Property(p => p.EntityType).ColumnMeta.HasLength(240);
        }
    }
}
