/*
 * One selectable freeze or unfreeze reason, held as an id and a name.
 */
namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    public class ReasonDatas
    {
        public double ResonId { get; set; }
        public string ReasonName { get; set; }
    }
}
