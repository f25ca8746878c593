/*
 * Maps PushPlug to table AL_PUSH_PLUG with every property as a column, widens Config to 4000 and
 * DllName and PushClass to 500 characters, and enables phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Common.Sender
{
    class PushPlugConfig : EntityConfig<PushPlug>
    {
        protected override void ConfigMeta()
        {
			Meta.MapTable("AL_PUSH_PLUG").MapAllProperties();
			Meta.Property(PushPlug.ConfigProperty).MapColumn().HasLength(4000);
			Meta.Property(PushPlug.DllNameProperty).MapColumn().HasLength(500);
			Meta.Property(PushPlug.PushClassProperty).MapColumn().HasLength(500);
            Meta.EnablePhantoms();
        }
    }
}
