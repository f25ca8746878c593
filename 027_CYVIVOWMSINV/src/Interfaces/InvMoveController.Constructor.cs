/*
 * Supplies the controller's parameterless constructor, which adds no setup.
 */
namespace CYVIVO.WMS.INV.Interfaces
{
    public partial class InvMoveController : CYVIVO.DomainController, CYVIVO.EventMessages.WMS.Inv.IInvMove
    {
        
        /// <summary>
        /// Only the implicit base DomainController constructor runs here.
        /// </summary>
        public InvMoveController()
        {
        }
    }
}
