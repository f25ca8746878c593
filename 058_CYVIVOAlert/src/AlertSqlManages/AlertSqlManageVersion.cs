/*
 * Lists the selectable versions of an alert SQL setting, which form half of its unique key.
 */
namespace CYVIVO.Alert.AlertSqlManages {
    using CYVIVO.ObjectModel;
    using System;

    [Serializable]
    public enum AlertSqlManageVersion {

        /// <summary>
        /// Values start at 1, so each member's number matches the digit in its label.
        /// </summary>
        [Label("V1")]
        V1 = 1,

        [Label("V2")]
        V2 = 2,

        [Label("V3")]
        V3 = 3,

        [Label("V4")]
        V4 = 4,

        [Label("V5")]
        V5 = 5,

        [Label("V6")]
        V6 = 6,

        [Label("V7")]
        V7 = 7,

        [Label("V8")]
        V8 = 8,

        [Label("V9")]
        V9 = 9,

    }
}
