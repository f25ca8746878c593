/*
 * Serializable holder pairing an interface key with an error message; it has no logic and no table
 * mapping.
 */
using CYVIVO.Domain;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.MetaModel;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace CYVIVO.ZENNOTIA.BaseData.Interfaces.Datas
{
    [Serializable]
    public class InfErrorData
    {
        public string Infkey { get; set; }

        public string ErrMsg { get; set; }

    }
}
