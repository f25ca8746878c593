/*
 * Response shape for the equipment use upload. A Result holds an Id, a Number and a status. The
 * status has a success flag, an error list and success entities, each success entity carrying its
 * id and its detail entry ids.
 */
using System;
using System.Collections.Generic;
namespace CYVIVO.EMS.EquipUses
{
    [Serializable]
    public class EquipUseResponseStr
    {
        public EquipUseResult Result { get; set; }
    }

    [Serializable]
    public class EquipUseResult
    {
        public EquipUseResponseStatus ResponseStatus { get; set; }
        public string Id { get; set; }
        public string Number { get; set; }

    }
    [Serializable]
    public class EquipUseResponseStatus
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsSuccess { get; set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        public List<EquipUseError> Errors { get; set; }

        /// <summary>
        /// One entry per saved entity, with its Id and the ids of its FDetailEntity rows.
        /// </summary>
        public List<EquipSuccessEntity> SuccessEntitys { get; set; }
    }

    [Serializable]
    public class EquipSuccessEntity
    {
        public string Id { get; set; }
        public EntryIds EntryIds { get; set; }
    }
    [Serializable]
    public class EntryIds
    {
        /// <summary>
        /// Ids of the saved detail rows.
        /// </summary>
        public List<string> FDetailEntity { get; set; }
    }

    [Serializable]
    public class EquipUseError
    {
        /// <summary>
        /// FieldName
        /// </summary>
        public string FieldName { get; set; }
        /// <summary>
        /// Together with FieldName, describes one reported error.
        /// </summary>
        public string Message { get; set; }
    }
}
