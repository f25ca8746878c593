/*
 * Configures the WPF views for print configs and their logs. A PrintConfig list gets a child list
 * of PrintLog rows, which PrintController fetches by the parent config's Id with the paging info
 * taken from the context. PrintLog gets read-only list columns and a matching selection view.
 */
using CYVIVO;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.Print;
using CYVIVO.Services;
using System;

namespace CYVIVO.WPF.Print
{
    class PrintConfigExtViewConfig:WPFViewConfig<PrintConfig>
    {
        protected override void ConfigListView()
        {
            View.AttachChildrenProperty(typeof(PrintLog), ctx => {
                var printConfig = ctx.Parent as PrintConfig;
                // With no PrintConfig parent, an empty list comes back and no fetch is made.
                if (printConfig == null)
                {
                    return new EntityList<PrintConfig>();
                }
                // If the context is not ChildPagingDataArgs, pageCtx is null and GetPrintLogs
                // receives null paging info.
                var pageCtx = ctx as ChildPagingDataArgs;
                return AppRuntime.Service.Resolve<PrintController>().GetPrintLogs(printConfig.Id,pageCtx?.PagingInfo);
            }, null, true).HasOrderNo(20);
        }
    }


    class PrintLogViewConfig:WPFViewConfig<PrintLog>
    {
        protected override void ConfigView()
        {
            View.HasDelegate(PrintLog.TypeProperty);
            View.UseDefaultBehaviors();
        }

        protected override void ConfigListView()
        {
            View.Property(p => p.Type).Readonly();
            View.Property(p => p.PrintTime).Readonly();
            View.Property(p => p.Content).Readonly();
            View.Property(p => p.Remark).Readonly();
        }


        protected override void ConfigSelectionView()
        {
            View.Property(p => p.Type);
            View.Property(p => p.PrintTime);
            View.Property(p => p.Content);
            View.Property(p => p.Remark);
        }
    }
}
