namespace CYVIVO.Wpf
{
    /// <summary>
    /// 视图行为：附加到逻辑视图上（视图元数据的 Behaviors，或 LogicalView.AttachBehavior），在 OnAttach 中订阅视图的事件
    /// </summary>
    public abstract class ViewBehavior
    {
        /// <summary>附加到的视图</summary>
        public LogicalView View { get; internal set; }

        /// <summary>附加到视图之后（行为在各部分的程序集中重写它，故为 protected）</summary>
        protected virtual void OnAttach() { }

        /// <summary>附加到视图：调用 OnAttach</summary>
        internal void Attach() => this.OnAttach();
    }
}
