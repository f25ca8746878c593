

/*
 * Extends AddressData with one extra field: a SupplierCode string.
 */
using CYVIVO.Warehouses.AddressBooks;
namespace CYVIVO.ERPInterface.Common.Datas
{
    public class SupplierAddressData : AddressData
    {
        public string SupplierCode { get; set; }
    }
}
