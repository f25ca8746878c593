/*
 * Pairs one board's serial number with its board number.
 */
namespace CYVIVO.MES.PanelBindings.Models
{
    using System;

    /// <summary>
    /// 单板SN
    /// </summary>
    [Serializable]
    public class BoardAndSnInfo
    {
        public string Sn { get; set; }
        public int BoardNo { get; set; }
    }
}
