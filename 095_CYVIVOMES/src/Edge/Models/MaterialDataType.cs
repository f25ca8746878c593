/*
 * Names the kinds of material data movement the edge models use.
 */
namespace CYVIVO.MES.Edge.Models
{
    public enum MaterialDataType
    {

        Load,
        Unload,
        Descrease, 
        Used,
        PreUsed
    }

}
