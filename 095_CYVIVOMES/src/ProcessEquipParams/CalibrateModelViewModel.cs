/*
 * Serializable root view model for picking calibration equipment: each row holds a selection flag
 * plus the equipment code and name. All three are managed properties registered on the static
 * fields and read or written through GetProperty and SetProperty.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MES.ProcessEquipParams
{
    /// <summary>
    /// 校准设备视图
    /// </summary>
    [Serializable]
    [RootEntity, Label("校准设备视图")]
    public class CalibrateModelViewModel : ViewModel
    {
        /// <summary>
        /// 选择
        /// </summary>
        [Label("选择")]
        public static readonly Property<bool> IsSelectProperty = P<CalibrateModelViewModel>.Register(e => e.IsSelect);
        /// <summary>
        /// 选择
        /// </summary>
        public bool IsSelect
        {
            get { return GetProperty(IsSelectProperty); }
            // Uses the typed SetProperty overload; the string setters below cast to
            // IManagedProperty and object to call the untyped overload.
            set { this.SetProperty(IsSelectProperty, value); }
        }
        /// <summary>
        /// 校准设备编码
        /// </summary>
        [Label("校准设备编码")]
        public static readonly Property<string> CodeProperty = P<CalibrateModelViewModel>.Register(e => e.Code);
        /// <summary>
        /// 校准设备编码
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { this.SetProperty((IManagedProperty)CodeProperty, (object)value); }
        }

        /// <summary>
        /// 校准设备名称
        /// </summary>
        [Label("校准设备名称")]
        public static readonly Property<string> NameProperty = P<CalibrateModelViewModel>.Register(e => e.Name);
        /// <summary>
        /// 校准设备名称
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { this.SetProperty((IManagedProperty)NameProperty, (object)value); }
        }


    }
}
