using System;
using CYVIVO.MetaModel.View;

namespace CYVIVO
{
    /// <summary>
    /// 桌面客户端的视图配置（服务器只保存其元数据，不依赖 WPF）：在 ConfigView/ConfigListView/ConfigDetailsView 中用
    /// View.Property(p =&gt; p.Xxx).Show(...)/HasLabel(...) 声明实体 <typeparamref name="T"/> 在视图中的属性。
    /// 只有声明过的属性出现在视图中；实体类型没有自己的配置时使用基类的配置。
    /// </summary>
    public abstract class WPFViewConfig<T> : ViewConfig
    {
        public override Type EntityType => typeof(T);

        public override ViewPlatform Platform => ViewPlatform.WPF;

        /// <summary>
        /// 正在配置的视图
        /// </summary>
        protected EntityViewMeta<T> View
        {
            get
            {
                var current = this.CurrentView ?? throw new InvalidOperationException("只能在配置视图时使用 View");
                if (current is EntityViewMeta<T> typed) return typed;
                if (_view == null || !ReferenceEquals(_viewSource, current))
                {
                    _view = new EntityViewMeta<T>(current);
                    _viewSource = current;
                }
                return _view;
            }
        }

        private EntityViewMeta<T> _view;
        private EntityViewMeta _viewSource;
    }
}
