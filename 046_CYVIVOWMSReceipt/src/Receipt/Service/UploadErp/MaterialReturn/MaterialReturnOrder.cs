
/*
 * Upload order for material returns, adding nothing to AsnUploadOrder.
 */
namespace CYVIVO.WMS.Receipt.Receipt.Service.UploadErp.MaterialReturn;

internal class MaterialReturnOrder : AsnUploadOrder
{
  
}
