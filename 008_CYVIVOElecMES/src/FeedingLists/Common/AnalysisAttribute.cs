/*
 * Class-level attribute carrying a code, a name and a file name. They are set in the constructor
 * and cannot be changed from outside.
 */
using System;

namespace CYVIVO.Elec.MES.FeedingLists.Common
{
    [AttributeUsage(AttributeTargets.Class)]
    public class AnalysisAttribute :Attribute
    {
        public AnalysisAttribute(string code,string name,string fileName)
        {
            this.Code = code;
            this.Name = name;
            this.FileName = fileName;
        }

        public string Code { get; private set; }

        public string Name { get; private set; }

        public string FileName { get; private set; }
    }
}
