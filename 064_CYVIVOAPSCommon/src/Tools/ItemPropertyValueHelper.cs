/*
 * Parses an item's extended-property text into BaseItemPropertyValue records, one record per
 * value. Entries are separated by semicolons, and each entry is a key and a comma-separated value
 * list joined by a colon. Both itemExtPropToList overloads read the key as a numeric definition
 * id: one tags records with a relation id, the other with a detail id. itemExtPropNameToList reads
 * the key as a definition name. Malformed entries are dropped without any error.
 */
using CYVIVO.APS.Common.Items;
using System;
using System.Collections.Generic;
namespace CYVIVO.APS.Common.Tools
{
    public static class ItemPropertyValueHelper
    {
        /// <summary>
        /// 字符串转换列表[0]是属性ID
        /// </summary>
        /// <param name="itemExtProp"></param>
        /// <param name="relationId"></param>
        /// <returns></returns>
        public static List<BaseItemPropertyValue> itemExtPropToList(this string itemExtProp,double relationId)
        {
            List<BaseItemPropertyValue> retV = new List<BaseItemPropertyValue>();
            if (!itemExtProp.IsNullOrEmpty())
            {
                // For example, 12:red,blue;7:L with relation id 5 yields (12, red), (12, blue) and
                // (7, L), each with RelationId 5.
                string[] itemExtProps = itemExtProp.Split(new char[] { ';' });
                foreach (string temp in itemExtProps)
                {
                    if (!temp.IsNullOrEmpty())
                    {
                        double dNum;
                        string[] pro = temp.Split(new char[] { ':' });
                        // An entry needs exactly one colon and a key that double.TryParse accepts
                        // in the current culture. Otherwise the whole entry is dropped, so a value
                        // containing a colon loses its entire entry, and ab:x is ignored.
                        if (pro.Length == 2 && double.TryParse(pro[0], out dNum))
                        {
                            // Values are split only on commas. Pieces rejected by IsNullOrEmpty,
                            // such as the gap in red,,blue, create no record.
                            string[] vals = pro[1].Split(new char[] { ',' });
                            foreach (string val in vals)
                            {
                                if (!val.IsNullOrEmpty())
                                {
                                    BaseItemPropertyValue BaseItemPropertyValue = new BaseItemPropertyValue();
                                    BaseItemPropertyValue.DefinitionId = dNum;
                                    BaseItemPropertyValue.RelationId = relationId;
                                    BaseItemPropertyValue.Value = val;
                                    retV.Add(BaseItemPropertyValue);
                                }
                            }
                        }
                    }
                }
            }
            return retV;
        }

        /// <summary>
        /// 字符串转换列表[0]是属性ID
        /// </summary>
        /// <param name="itemExtProp"></param>
        /// <param name="detailId"></param>
        /// <returns></returns>
        public static List<BaseItemPropertyValue> itemExtPropToList(this string itemExtProp, string detailId)
        {
            // Parses the same way as the overload above; only the tag differs, DetailId instead of
            // RelationId.
            List<BaseItemPropertyValue> retV = new List<BaseItemPropertyValue>();
            if (!itemExtProp.IsNullOrEmpty())
            {
                string[] itemExtProps = itemExtProp.Split(new char[] { ';' });
                foreach (string temp in itemExtProps)
                {
                    if (!temp.IsNullOrEmpty())
                    {
                        double dNum;
                        string[] pro = temp.Split(new char[] { ':' });
                        if (pro.Length == 2 && double.TryParse(pro[0], out dNum))
                        {
                            string[] vals = pro[1].Split(new char[] { ',' });
                            foreach (string val in vals)
                            {
                                if (!val.IsNullOrEmpty())
                                {
                                    BaseItemPropertyValue BaseItemPropertyValue = new BaseItemPropertyValue();
                                    BaseItemPropertyValue.DefinitionId = dNum;
                                    BaseItemPropertyValue.DetailId = detailId;
                                    BaseItemPropertyValue.Value = val;
                                    retV.Add(BaseItemPropertyValue);
                                }
                            }
                        }
                    }
                }
            }
            return retV;
        }


        /// <summary>
        /// 字符串转换列表[0]是属性名称
        /// </summary>
        /// <param name="itemExtPropName"></param>
        /// <param name="relationId"></param>
        /// <returns></returns>
        public static List<BaseItemPropertyValue> itemExtPropNameToList(this string itemExtPropName, double relationId)
        {
            List<BaseItemPropertyValue> retV = new List<BaseItemPropertyValue>();
            if (!itemExtPropName.IsNullOrEmpty())
            {
                string[] itemExtProps = itemExtPropName.Split(new char[] { ';' });
                foreach (string temp in itemExtProps)
                {
                    if (!temp.IsNullOrEmpty())
                    {
                        string[] pro = temp.Split(new char[] { ':' });
                        // The key is kept as text with no numeric check, so Color:red gives
                        // DefinitionName Color. The exactly-one-colon rule still applies.
                        if (pro.Length == 2)
                        {
                            string[] vals = pro[1].Split(new char[] { ',' });
                            foreach (string val in vals)
                            {
                                if (!val.IsNullOrEmpty())
                                {
                                    BaseItemPropertyValue BaseItemPropertyValue = new BaseItemPropertyValue();
                                    BaseItemPropertyValue.DefinitionName = pro[0];
                                    BaseItemPropertyValue.RelationId = relationId;
                                    BaseItemPropertyValue.Value = val;
                                    retV.Add(BaseItemPropertyValue);
                                }
                            }
                        }
                    }
                }
            }
            return retV;
        }
    }
}
