/*
 * Carries one permission row's joined key, Id and creator flag, as filled by
 * GetSignCmdPermissionDatas.
 */
using CYVIVO.Log;
using System;

namespace CYVIVO.MED.Core.Signature
{
    [Serializable]
    public class SignCmdPermissionData
    {
        public double Id { get; set; }
        public string Key { get; set; }
        public bool IsAllowCreater { get; set; }

    }
}
