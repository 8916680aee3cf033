using RENDALOR.Communication;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RENDALOR.Motion.Planning
{
    /// <summary>
    /// Data contract for the per-motion solving reports of a procedure solve.
    /// </summary>
    [DataContract]
    public class ProcedureSolvingReport
    {
        [DataMember]
        public List<MotionActionSolvingReport> MotionActionSolvingReports { get; internal set; }

        /// <summary>
        /// Writes the solving reports of the solution under the given name to the destination, but
        /// only when serialize is true; otherwise it does nothing.
        /// </summary>
        public static void SerializeSolvingReport(string name,string destination, RENDALOR.Simulation.Solution solution, bool serialize)
        {
            if (serialize)
            {
                Serialization.Helpers.SerializeSolvingReports(destination, name , solution);            
            }
        }
    }
}
