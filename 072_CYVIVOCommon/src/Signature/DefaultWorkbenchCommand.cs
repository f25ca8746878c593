/*
 * Supplies an IWorkbench whose workbench tab has no Url or Title.
 */
namespace CYVIVO.Common.Signature
{
    public class DefaultWorkbenchCommand : IWorkbench
    {
        public MenuTabData GetWorkbenchData()
        {
            return new MenuTabData();
        }
    }
}
