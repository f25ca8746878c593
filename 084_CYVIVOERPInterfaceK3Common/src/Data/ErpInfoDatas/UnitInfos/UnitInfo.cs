/*
 * Holds the id, number and name of one unit as strings.
 */
namespace CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.UnitInfos
{
    public class UnitInfo
    {
       public string FUNITID { get; set; }
        public string FNumber { get; set; }
        public string FName { get; set; }

    }
}
