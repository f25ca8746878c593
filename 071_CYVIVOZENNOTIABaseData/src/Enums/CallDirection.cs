/*
 * Names the direction of an interface call, from SapToMES as 0 to WmSoftToWMS as 8; the trailing
 * names are aliases.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.ZENNOTIA.BaseData.Enums
{
    /// <summary>
    /// 接口来源方向
    /// </summary>
    public enum CallDirection
    {
        [Label("SAP->MES")]
        SapToMES,

        [Label("OA->MES")]
        OAToMES,

        [Label("排产->MES")]
        MAPSToMES,

        [Label("ECEMS->MES")]
        ECEMSToMES,

        [Label("地磅->WMS")]
        WeighbridgeToWMS,

        [Label("SCADA->MES")]
        ScadaToMES,

        [Label("MES->SCADA")]
        MesToScada,

        [Label("RFID->WMS")]
        RfidToWMS,

        [Label("WMSOFT->WMS")]
        WmSoftToWMS,
        // 调用方的别名
        IN = ScadaToMES,
        /// <summary>
        /// These aliases take MesToScada's value, 6. A member appended after them without an
        /// explicit value would get 7 and share it with RfidToWMS.
        /// </summary>
        MES向外调用 = MesToScada, Out = MesToScada, PullCallDirection = MesToScada, Request = MesToScada,
    }
}
