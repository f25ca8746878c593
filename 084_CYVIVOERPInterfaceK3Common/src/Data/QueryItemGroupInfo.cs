/*
 * Defines the shapes of a group query: QueryItemGroupInfo carries the request fields, and
 * QueryItemGroupData wraps a Result whose NeedReturnData list holds the returned rows. Every value
 * is a string, including the FLEFT and FRIGHT fields. The classes hold data only, and no code here
 * fills or reads them.
 */
using System.Collections.Generic;

namespace CYVIVO.ERPInterface.K3.Common.Data
{
    public class QueryItemGroupInfo
    {
        public string FormId
        {
            get;
            set;
        }
        public string GroupFieldKey
        {
            get;
            set;
        }
        public string GroupPkIds
        {
            get;
            set;
        }
        public string Ids
        {
            get;
            set;
        }


    }

    /// <summary>
    /// Only the outer wrapper; Result can be null when nothing is assigned to it.
    /// </summary>
    public class QueryItemGroupData
    {
        public QueryItemGroupInfoRes Result { get; set; }
    }

    public class QueryItemGroupInfoRes
    {
        public List<NeedReturnData> NeedReturnData { get; set; }
    }

    /// <summary>
    /// One returned row; ids and parent ids stay as text.
    /// </summary>
    public class NeedReturnData
    {
        public string FID { get; set; }
        public string FNUMBER { get; set; }
        public string FGROUPID { get; set; }
        public string FPARENTID { get; set; }
        public string FFULLPARENTID { get; set; }
        public string FLEFT { get; set; }
        public string FRIGHT { get; set; }
        public string FNAME { get; set; }
        public string FDESCRIPTION { get; set; }
    }
}
