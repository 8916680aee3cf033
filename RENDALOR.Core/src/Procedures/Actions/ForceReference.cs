/*
 * A two-valued choice between EndEffector and Reference, with no display texts.
 */
using RENDALOR.Procedures;

namespace RENDALOR.Procedures.Actions
{
    public enum ForceReference
    {
        EndEffector,
        Reference
    }
}
