/*
 * A detail view that keeps Data and Current on one entity and rebuilds its form whenever Current
 * changes or a refresh is requested. The form sits inside a fixed ContentControl host, so the
 * control the view returns stays the same while its content is swapped.
 */
using System.Linq;
using System.Windows;
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;

namespace CYVIVO.Wpf
{
    /// <summary>
    /// 明细视图：一个实体（Current，同 Data）显示在表单中，每个在明细显示的属性一个标签与编辑器。
    /// 明细命令（DetailViewCommand）在它上面执行。
    /// </summary>
    public partial class DetailLogicalView : LogicalView
    {
        private readonly System.Windows.Controls.ContentControl _host = new System.Windows.Controls.ContentControl();

        public DetailLogicalView(WPFEntityViewMeta meta) : base(meta) { }

        /// <summary>表单（当前实体改变时重新生成）</summary>
        public FrameworkElement LayoutControl => _host.Content as FrameworkElement;

        protected override FrameworkElement CreateControl()
        {
            this.BuildLayout();
            return _host;
        }

        /// <summary>
        /// Setting Data copies it to Current. The ReferenceEquals check in OnCurrentChanged stops
        /// the two handlers from setting each other again.
        /// </summary>
        protected override void OnDataChanged() => this.Current = this.Data as Entity;

        protected override void OnCurrentChanged()
        {
            if (!ReferenceEquals(this.Data, this.Current)) this.Data = this.Current;
            this.BuildLayout();
        }

        public override void RefreshControl() => this.BuildLayout();

        private void BuildLayout()
        {
            // Editors are cleared before the new form is built, so none from the old form remain.
            // A null Current leaves the list empty and the host blank.
            this.PropertyEditors.Clear();
            _host.Content = this.Current == null ? null
                : FormLayout.Create(this, this.Meta.WPFProperties.Where(p => p.IsShowIn(ShowInWhere.Detail)), this.Current);
        }
    }
}
