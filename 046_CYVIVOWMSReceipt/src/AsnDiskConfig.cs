/*
 * Maps AsnDisk entities onto the ASN_DISK table with all properties mapped except TargetAddress,
 * which gets no column, and enables phantoms for this entity.
 */
using System;
using System.Transactions;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Instances;
using CYVIVO.ObjectModel;
using System.Linq.Expressions;
using CYVIVO.Core.Enums;

namespace CYVIVO.WMS.Receipt
{


    internal class AsnDiskConfig : EntityConfig<AsnDisk>
    {
        protected override void ConfigMeta()
        {
            //映射表
            this.Meta.MapTable("ASN_DISK").MapAllProperties();
            this.Meta.Property(AsnDisk.TargetAddressProperty).DontMapColumn();
            this.Meta.EnablePhantoms();
        }
    }
}
