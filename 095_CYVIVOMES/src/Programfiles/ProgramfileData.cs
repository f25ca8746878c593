/*
 * Serializable holder that carries an account, a password, an operation category and a list of ISO
 * system file Ids together.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Domain;
using CYVIVO;
using System;
using System.Collections.Generic;

namespace CYVIVO.MES.Programfiles
{
    [Serializable]
    public class ProgramfileData
    {
        public string Account { get; set; }
        public string Password { get; set; }
        public OperationCategory OperationCategory { get; set; }
        /// <summary>
        /// The list starts out empty, never null, so callers can add Ids right away.
        /// </summary>
        public List<string> SystemfileIdList = new List<string>();
    }
}
