namespace CYVIVO.Wpf
{
    /// <summary>
    /// 视图行为：附加到逻辑视图上（视图元数据的 Behaviors，或 LogicalView.AttachBehavior），在 OnAttach 中订阅视图的事件
    /// </summary>
    public abstract class ViewBehavior
    {
        /// <summary>附加到的视图</summary>
        public LogicalView View { get; internal set; }

        /// <summary>附加到视图之后</summary>
        protected internal virtual void OnAttach() { }
    }
}
