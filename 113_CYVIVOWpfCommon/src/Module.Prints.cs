/*
 * Adds the print preview command to list views of entity types marked with BillPrintableAttribute.
 * The handler runs as entity view metadata is created; metas in other view groups, and metas that
 * are not WPFEntityViewMeta, are left unchanged.
 */
using System.Reflection;
using CYVIVO.Common.Prints;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Common.Prints.Commands;

namespace CYVIVO.Wpf.Common
{
    partial class Module
    {
        /// <summary>
        /// 标记了单据打印（BillPrintable）的实体的列表视图带打印命令（选中的行按单据模板打印）
        /// </summary>
        private void EntityViewMetaFactory_MetaCreated(object sender, EntityViewMetaCreatedEventArgs e)
        {
            if (e.Meta.ViewGroup == ViewConfig.ListViewGroup && e.Meta.EntityType.GetCustomAttribute<BillPrintableAttribute>() != null)
                (e.Meta as WPFEntityViewMeta)?.UseCommands(typeof(PrintPreviewCommand));
        }
    }
}
