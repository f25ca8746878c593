using CYVIVO.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;
using System.Xml.Serialization;
using CYVIVO.WMS.Shipment.Kittings;


namespace CYVIVO.WMS.Shipment.Kittings
{
}
