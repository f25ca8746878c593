/*
 * Exception base that keeps its message in the settable Msg property, which Message returns in
 * place of the base message.
 */
using System;

namespace CYVIVO.APS.Simulations{
    [Serializable]
    public class NoneFacilityException : Exception{
        public string Msg{ get; set; }
        protected NoneFacilityException(string msg = ""):base(msg){
            Msg = msg;
        }

        /// <summary>
        /// Because Message reads Msg, assigning Msg after construction changes the reported
        /// message.
        /// </summary>
        public override string Message{get { return Msg; }}
    }
}
