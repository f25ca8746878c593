/*
 * One editable row of a manual ordering list. It pairs a message position, Seq, with a chosen
 * inspection item key and a plain list of candidate Options. Changing ItemKey through its managed
 * property raises ItemKeyChanged so the owner can react to the choice.
 */
using System;
using System.Collections.Generic;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Wpf.MES.TaskManagement.Reports;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
    /// <summary>
    /// 数据项顺序行实体（手工排序窗口里一条可编辑行的载体）
    /// </summary>
    [RootEntity]
    [Serializable]
    [Label("数据项顺序")]
    public class InspectionItemOrderViewModel : ViewModel
    {
        /// <summary>报文序号</summary>
        [Label("报文序号")]
        public static readonly Property<int> SeqProperty = P<InspectionItemOrderViewModel>.Register(e => e.Seq);

        public int Seq
        {
            get { return GetProperty(SeqProperty); }
            set { SetProperty(SeqProperty, value); }
        }

        /// <summary>检验项目(项目类别 & 项目名称)</summary>
        [Label("检验项目")]
        public static readonly Property<string> ItemKeyProperty = P<InspectionItemOrderViewModel>.Register(e => e.ItemKey, new PropertyMetadata<string>()
        {
            PropertyChangedCallBack = (s, e) => (s as InspectionItemOrderViewModel).OnItemKeyChanged(e)
        });

        public string ItemKey
        {
            get { return GetProperty(ItemKeyProperty); }
            set { SetProperty(ItemKeyProperty, value); }
        }

        /// <summary>候选数据项选项</summary>
        public List<InspectionItemOption> Options { get; set; }

        /// <summary>所选数据项变化时触发</summary>
        public event EventHandler ItemKeyChanged;

        /// <summary>
        /// Called from the ItemKey change callback. It passes no old or new value, so subscribers
        /// read ItemKey from the sender.
        /// </summary>
        private void OnItemKeyChanged(ManagedPropertyChangedEventArgs e)
        {
            if (this.ItemKeyChanged != null)
                this.ItemKeyChanged(this, EventArgs.Empty);
        }
    }
}
