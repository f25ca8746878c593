/*
 * Form model holding one serial number string, the same Sn field that RepariRecordSn stores.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;

namespace CYVIVO.MES.TaskManagement.Repairs.ViewModels
{
    /// <summary>
    /// 维修序列号表单模型
    /// </summary>
    [Serializable]
    [RootEntity]
    public class EvtatroRepairSnViewModel : ViewModel
    {
        /// <summary>
        /// 序列号
        /// </summary>
        [Label("序列号")]
        public static readonly Property<string> SnProperty = P<EvtatroRepairSnViewModel>.Register<string>((e) => e.Sn);
        /// <summary>
        /// Read and written through SnProperty, with no rule on its content set here.
        /// </summary>
        public string Sn
        {
            get { return this.GetProperty(SnProperty); }
            set { this.SetProperty(SnProperty, value); }
        }
    }
}
