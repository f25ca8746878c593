/*
 * Base view behavior that makes sure the view's grid control carries a DevExpress drag-drop
 * manager. On attach it reuses a manager already among the control's behaviors, or creates a tree
 * or grid manager based on the entity metadata. It can optionally allow dragging only while Alt is
 * held. It then calls OnAttachDragDropBehaviored, where subclasses wire drag events;
 * DragDropManager is always set by that point.
 */
using System.Linq;
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.DragDrop;
using CYVIVO.MetaModel;
using CYVIVO.Wpf.Common.Sort.Behaviors;

namespace CYVIVO.Wpf.Common.Sort.Behavior
{
    /// <summary>
    /// 表格拖拽的行为：附加到列表视图时，给视图的表格加上拖拽管理器（树形实体为 TreeListDragDropManager，否则
    /// GridDragDropManager；表格上已有时用它），之后调用 OnAttachDragDropBehaviored，由派生的行为处理拖拽的事件
    /// </summary>
    public abstract class DragDropBehavior : ViewBehavior
    {
        /// <summary>是否按住 Alt 键时才可以从表格拖出行</summary>
        public bool AltSwitch { get; set; }

        /// <summary>行为所在的视图</summary>
        protected LogicalView MainView => this.View;

        /// <summary>表格的拖拽管理器</summary>
        protected DragDropManagerBase DragDropManager { get; private set; }

        protected override void OnAttach()
        {
            base.OnAttach();
            this.AttachDragDropBehavior();
        }

        /// <summary>给表格加上拖拽管理器</summary>
        protected virtual void AttachDragDropBehavior()
        {
            var behaviors = Interaction.GetBehaviors(this.MainView.Control);
            // Reusing the first existing manager lets several behaviors on one view share one
            // manager. A reused manager's settings are not touched, apart from the Alt gating
            // below.
            this.DragDropManager = behaviors.OfType<DragDropManagerBase>().FirstOrDefault();
            if (this.DragDropManager == null)
            {
                // Tree entities need TreeListDragDropManager; other entities get
                // GridDragDropManager.
                this.DragDropManager = EntityConfig.GetMeta(this.MainView.EntityType).IsTreeEntity ? new TreeListDragDropManager() : (DragDropManagerBase)new GridDragDropManager();
                this.DragDropManager.AllowDrag = true;
                this.DragDropManager.AllowDrop = true;
                this.DragDropManager.AllowScrolling = true;
                // The drag visual shows the manager's Tips text; see SetTips.
                this.DragDropManager.DragElementTemplate = DragHintDataTemplate.Create();
                behaviors.Add(this.DragDropManager);
            }
            if (this.AltSwitch)
            {
                // 按住 Alt 键时才可以从表格拖出行
                var manager = this.DragDropManager;
                // Dragging stays off until Alt is seen held down.
                manager.AllowDrag = false;
                // Re-evaluated on every key press and release inside the control. Pressing Alt
                // enables dragging and releasing it disables dragging; key events outside the
                // control do not update it.
                System.Windows.Input.KeyEventHandler update = (s, e) => manager.AllowDrag = (System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Alt) != 0;
                this.MainView.Control.PreviewKeyDown += update;
                this.MainView.Control.PreviewKeyUp += update;
            }
            this.OnAttachDragDropBehaviored();
        }

        /// <summary>拖拽管理器加上之后</summary>
        protected virtual void OnAttachDragDropBehaviored() { }
    }
}
