/*
 * Maps Announcement onto the NOTICE table with all its properties, gives Content a 4000-length
 * column, and enables phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.Common.Announcements
{
    internal class AnnouncementConfig : EntityConfig<Announcement>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("NOTICE").MapAllProperties();
            Meta.Property(Announcement.ContentProperty).ColumnMeta.HasLength(4000);
            Meta.EnablePhantoms();
        }
    }
}
