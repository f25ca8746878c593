/*
 * Maps the announcement-to-employee-group link entity onto the NOTICE_EMP_GROUP table, with all
 * properties and phantoms enabled.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.Common.Announcements
{
    internal class EmployeeGroupInAnnouncementConfig : EntityConfig<EmployeeGroupInAnnouncement>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("NOTICE_EMP_GROUP").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
