using CYVIVO.ObjectModel;

namespace CYVIVO.Equipments.Enums
{
   /// <summary>
   /// Stored as an integer. 0 means effective, which is also the default for an unset field, so a
   /// new record counts as effective until it is set to Scrap (1).
   /// </summary>
   public enum InvalidState
    {
        /// <summary>
        /// 有效
        /// </summary>
        [Label("有效")]
        Effective = 0,

        /// <summary>
        /// 作废
        /// </summary>
        [Label("作废")]
        Scrap = 1
    }
}
