/*
 * Stamps each new MouldAttachItem with the current identity and local time as both creator and
 * updater. It also maps the entity to its table, widens the InsertProperties column and enables
 * phantoms.
 */
using System;
using CYVIVO;
using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Resources;
using CYVIVO.Resources.ProcessTechTypes;
using CYVIVO.Services;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.APS.ProcessTechs;
using CYVIVO.Domain.Validation;
using CYVIVO.Warehouses;
using CYVIVO.APS.Kitting;
using CYVIVO.EventMessages;
using CYVIVO.ManagedProperty;

// ReSharper disable once CheckNamespace

namespace CYVIVO.APS.SubResources
{
    public partial class MouldAttachItem
    {
        public MouldAttachItem()
        {
            this.CreateBy = AppRuntime.IdentityId;
            this.CreateDate = DateTime.Now;
            this.UpdateBy = AppRuntime.IdentityId;
            this.UpdateDate = DateTime.Now;
        }
    }

    // ReSharper disable once InconsistentNaming
    internal class MouldAttachItemConfig : EntityConfig<MouldAttachItem>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_MOULD_ATTACH_ITEM").MapAllProperties();
            // This one column gets an explicit length of 4000 after MapAllProperties has mapped
            // every property. The property's own MaxLength attribute is 2000.
            Meta.Property(MouldAttachItem.InsertPropertiesProperty).ColumnMeta.HasLength(4000);
            Meta.EnablePhantoms();
        }
    }
}
