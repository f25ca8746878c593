/*
 * Serializable copy of one config's flags and ids, used by ItemKittingConfigPool for in-memory
 * lookups.
 */
using System;


namespace CYVIVO.APS.Kitting.ItemKittingConfigs.Models
{
    [Serializable]
    public class ItemKittingConfigInfo
    {
        public YesNo IsJoinAssign { get; set; }
        public YesNo IsAffectKitting { get; set; }
        public double ItemId { get; set; }
        public double? ProductId { get; set; }
    }
}
