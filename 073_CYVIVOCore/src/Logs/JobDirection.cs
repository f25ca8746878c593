using CYVIVO.ObjectModel;

namespace CYVIVO.Core.Logs
{
    /// <summary>
    /// Names the system pair an interface job runs between. SMOM means inside the system; every
    /// other member reads as source to target. Values are explicit and run 0 to 12 without gaps, so
    /// a new direction takes 13.
    /// </summary>
    public enum JobDirection
    {
        /// <summary>
        /// SMOM内部
        /// </summary>
        [Label("SMOM内部")]
        SMOM = 0,

        /// <summary>
        /// WMS至SAP
        /// </summary>
        [Label("WMS至SAP")]
        WMS_TO_SAP = 1,

        /// <summary>
        /// WMS至OA
        /// </summary>
        [Label("WMS至OA")]
        WMS_TO_OA = 2,

        /// <summary>
        /// MES至OA
        /// </summary>
        [Label("MES至OA")]
        MES_TO_OA = 3,

        /// <summary>
        /// MES至SAP
        /// </summary>
        [Label("MES至SAP")]
        MES_TO_SAP = 4,

        /// <summary>
        /// 内外贸软件至SAP
        /// </summary>
        [Label("EDO至SAP")]
        EDO_TO_SAP = 5,

        /// <summary>
        /// 内外贸软件至OA
        /// </summary>
        [Label("EDO至OA")]
        EDO_TO_OA = 6,

        /// <summary>
        /// MES至ECEMS
        /// </summary>
        [Label("MES至ECEMS")]
        MES_TO_ECEMS = 7,

        /// <summary>
        /// MES至排产
        /// </summary>
        [Label("MES至排产")]
        MES_TO_APS = 8,

        /// <summary>
        /// MES至SCADA
        /// </summary>
        [Label("MES至SCADA")]
        MES_TO_SCADA = 9,
        /// <summary>
        /// WMS至地磅
        /// </summary>
        [Label("WMS至地磅")]
        WMS_TO_Weighbridge = 10,
        /// <summary>
        /// WMS至智能灯
        /// </summary>
        [Label("WMS至智能灯")]
        WMS_TO_SmartLight = 11,
        /// <summary>
        /// WMS至外贸软件
        /// </summary>
        [Label("WMS至外贸软件")]
        WMS_TO_WMSOFT = 12,
    }
}
