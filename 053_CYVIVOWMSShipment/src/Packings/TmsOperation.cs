/*
 * Five operation codes, Submit to Abort, numbered 0 through 4.
 */
namespace CYVIVO.WMS.Shipment.Packings
{
	public enum TmsOperation
	{
        Submit = 0,
        Update = 1,
        Cancel = 2,
        Close = 3,
        Abort = 4
    }
}
