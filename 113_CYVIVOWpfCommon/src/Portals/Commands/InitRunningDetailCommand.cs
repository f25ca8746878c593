/*
 * A global list command that rebuilds the widget list from code. Every type in all application
 * modules is scanned for non-abstract IWidget implementations, and each match is instantiated. For
 * each match the stored Widget record is looked up by full type name and assembly name; when none
 * exists a new Active record is built from the instance's Title and Icon and saved. The collected
 * records replace the view's data.
 */
using System;
using System.Linq;

using CYVIVO.Common.Portals;
using CYVIVO.Domain;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Common.Portals.Commands
{
    [Command(ImageName = "Refresh", Label = "初始化", ToolTip = "初始化", GroupType = GroupType.Global)]
    public class InitRunningDetailCommand : ListViewCommand
    {
        public override void Execute(ListLogicalView view)
        {
            EntityList<Widget> list = new EntityList<Widget>();
            var widgetPlugList = InitWidgetPlugs();
            // InitWidgetPlugs is virtual, so an override may return null or an empty list, which
            // leaves the view with an empty list.
            if (widgetPlugList != null && widgetPlugList.Count > 0)
            {
                foreach (var item in widgetPlugList)
                {
                    list.Add(item);
                }
            }

            view.Data = list;
            view.RefreshControl();
        }

        public virtual EntityList<Widget> InitWidgetPlugs()
        {
            EntityList<Widget> list = new EntityList<Widget>();
            var allModules = AppRuntime.GetAllModules();
            // GetInterfaces also includes interfaces inherited through base types. The IsAbstract
            // check leaves out abstract classes and IWidget itself, since interfaces count as
            // abstract.
            var modelEntries = allModules.SelectMany(p => p.Assembly.GetTypesSafely()).Where(p => p.GetInterfaces().Contains(typeof(IWidget)) && !p.IsAbstract).ToList();
            foreach (Type classType in modelEntries)
            {
                // The true argument allows non-public parameterless constructors. The instance is
                // created only to read its Title and Icon.
                IWidget model = Activator.CreateInstance(classType, true) as IWidget;
                if (model != null)
                {
                    // Records are matched by full type name plus assembly simple name, so running
                    // the command again reuses existing rows and adds no duplicates.
                    Widget widget = AppRuntime.Service.Resolve<WidgetController>().GetWidget(classType.FullName, classType.Assembly.GetName().Name);
                    if (widget == null)
                    {
                        widget = new Widget();
                        widget.Name = model.Title;
                        widget.WidgetClass = classType.FullName;
                        widget.Icon = model.Icon;
                        widget.DllName = classType.Assembly.GetName().Name;
                        widget.PersistenceStatus = Domain.PersistenceStatus.New;
                        widget.State = Domain.State.Active;
                        Domain.RepositoryFactory.Save(widget);
                    }

                    // Found records and newly saved ones are both added, so the list has one entry
                    // per widget type discovered.
                    list.Add(widget);
                }
            }

            return list;
        }
    }
}
