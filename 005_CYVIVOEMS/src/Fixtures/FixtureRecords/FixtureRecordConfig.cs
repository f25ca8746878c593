/*
 * Maps FixtureRecord to the EMS_FIXTURE_RECORD table with every property mapped, then enables
 * phantoms in the entity metadata.
 */
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System.ComponentModel.DataAnnotations;

namespace CYVIVO.EMS.Fixtures.FixtureRecords
{
    class FixtureRecordConfig : EntityConfig<FixtureRecord>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("EMS_FIXTURE_RECORD").MapAllProperties();

            #region 附加属性

            this.Meta.EnablePhantoms();

            #endregion
        }
    }


}
