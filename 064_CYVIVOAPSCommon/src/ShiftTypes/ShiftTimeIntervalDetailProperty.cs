/*
 * Adds to ShiftType an extension list named ShiftTimeIntervalList that holds ShiftTimeInterval
 * entities, together with static accessors to read and load it. A nested config marks the list as
 * unmapped, so ShiftType gets no column for it and the slices stay in their own table.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Resources.ShiftTypes;

namespace CYVIVO.APS.Common.ShiftTypes
{
    [CompiledPropertyDeclarer]
    public class ShiftTimeIntervalDetailProperty
    {
        /// <summary>
        /// Extension list on ShiftType, registered under the name ShiftTimeIntervalList.
        /// </summary>
        public static readonly ListProperty<EntityList<ShiftTimeInterval>> ShiftTimeIntervalListProperty = P<ShiftType>.RegisterExtensionList<EntityList<ShiftTimeInterval>>("ShiftTimeIntervalList", typeof(ShiftTimeIntervalDetailProperty));

        public static EntityList<ShiftTimeInterval> GetShiftTimeIntervalList(ShiftType me)
        {
            return me.GetProperty(ShiftTimeIntervalListProperty);
        }

        /// <summary>
        /// This assigns through LoadProperty rather than SetProperty, the call the getter's
        /// counterpart might suggest.
        /// </summary>
        public static void SetShiftTimeIntervalList(ShiftType me, EntityList<ShiftTimeInterval> value)
        {
            me.LoadProperty(ShiftTimeIntervalListProperty, value);
        }

        internal class ShiftTimeIntervalDetailPropertyConfig : EntityConfig<ShiftType>
        {
            protected override void ConfigMeta()
            {
                // Without DontMapColumn, ShiftType's mapping would look for a column backing the
                // list.
                Meta
                    .Property(ShiftTimeIntervalDetailProperty.ShiftTimeIntervalListProperty)
                    .DontMapColumn();
            }
        }
    }
}
