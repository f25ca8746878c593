/*
 * Holds one piece of equipment and one of its fault phenomena, each as an id, a code and a name,
 * and has no behavior of its own.
 */
using System;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels
{
    /// <summary>
    /// 安灯选中的设备故障现象：一台设备与其一个故障现象
    /// </summary>
    [Serializable]
    public class SelEquipFaultPhenViewModel
    {
        public double EquipmentId { get; set; }

        public string EquipmentCode { get; set; }

        public string EquipmentName { get; set; }

        public double EquipFaultPhenId { get; set; }

        public string EquipFaultPhenCode { get; set; }

        public string EquipFaultPhenName { get; set; }
    }
}
