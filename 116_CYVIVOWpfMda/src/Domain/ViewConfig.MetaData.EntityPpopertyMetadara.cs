/*
 * Sets up the view for a single property-metadata record. It marks the Property value as the
 * view's delegate. Name, property and field name appear only on form, add and edit screens, while
 * type and declaring type appear as list columns of fixed width.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Mda.Metadatas.Domain;
using System.ComponentModel.DataAnnotations;

namespace CYVIVO.Wpf.Mda.Domain
{
    internal class EntityPropertyMetadataViewConfig : WPFViewConfig<EntityPropertyMetadata>
    {
        protected override void ConfigView()
        {
            this.View.HasDelegate(EntityPropertyMetadata.PropertyProperty);
            // The ordering scope starting at 1 covers only registrations inside this using block
            // and ends when the block disposes it.
            using (this.View.OrderProperties(1))
            {
                this.View.Property(p => p.Name)
                    .Show(ShowInWhere.Form | ShowInWhere.Add | ShowInWhere.Edit);
                this.View.Property(p => p.Property)
                    .Show(ShowInWhere.Form | ShowInWhere.Add | ShowInWhere.Edit);
                this.View.Property(p => p.FieldName).Show(ShowInWhere.Form | ShowInWhere.Add | ShowInWhere.Edit);
                this.View.Property(p => p.Type).ShowInList(200);
                this.View.Property(p => p.DeclareType).ShowInList(300);
            }
        }
    }
}
