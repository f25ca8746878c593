/*
 * Module rows can be dragged out of the grid but never dropped back onto it. On attach it turns
 * off row selection and reuses the control's GridDragDropManager, or creates one. A new manager
 * gets the standard drag-hint template, and AllowDrop is always left false before the base attach
 * runs.
 */
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.Grid;
 
using System.Linq;
using System.Windows;
 

using DevExpress.Data;

using CYVIVO.Wpf.Common.Sort.Behaviors;

namespace CYVIVO.Wpf.Rbac.Menus.Behavior
{
	/// <summary>
	/// 模块拖拽
	/// </summary>
	public class DragModuleBehavior : Common.Sort.Behavior.DragDropBehavior
	{
		public DragModuleBehavior() : base()
		{
			// By default this behavior leaves AltSwitch off.
			AltSwitch = false;

		}
		public DragModuleBehavior(bool altSwitch) : base()
		{
			this.AltSwitch = altSwitch;

		}
		protected override void OnAttachDragDropBehaviored()
		{ 
			((DataControlBase)MainView.Control).SelectionMode = MultiSelectMode.None;
			var collection = Interaction.GetBehaviors((DependencyObject)MainView.Control);
			// An existing manager is reused so a second one isn't added; only its AllowDrop is
			// forced off.
			var setting = collection.FirstOrDefault(f => f is GridDragDropManager) as GridDragDropManager;
			if (setting == null)
			{
				setting = new GridDragDropManager()
				{
					AllowScrolling = true,
					AllowDrag = true,
					AllowDrop = false,

				};


				//设置标准拖拽外观
				var factory = new FrameworkElementFactory(typeof(DragHintDataTemplate));
				var dataTemplate = new DataTemplate() { VisualTree = factory };
				// The template is sealed before it is assigned to the manager.
				dataTemplate.Seal();
				setting.DragElementTemplate = dataTemplate;

				collection.Add(setting);
			}
			else
			{
				setting.AllowDrop = false;
			}
			base.OnAttachDragDropBehaviored();
		}


	}
}
