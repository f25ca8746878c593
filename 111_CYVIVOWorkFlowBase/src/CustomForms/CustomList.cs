/*
 * Carries one named detail table of a custom form: its column definitions and its rows, each row a
 * list of field and value pairs.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.WorkFlow.Base.CustomForms
{
    /// <summary>
    /// 自定义表单从表
    /// </summary>
    [Serializable]
    public class CustomList
    {
        public string ListName { get; set; }

        public List<CutomListField> CutomListFields { get; set; }

        public List<List<CutomListValue>> CutomListValueList { get; set; }
    }
}
