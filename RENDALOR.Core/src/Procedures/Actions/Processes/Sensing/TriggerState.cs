/*
 * A byte-backed enum whose values are Low 0, High 1 and Both 2.
 */
using RENDALOR.Reflection.Attributes;

namespace RENDALOR.Procedures.Actions.Processes.Sensing
{
    public enum TriggerState : byte
    {
        Low,
        High,
        Both,
    }
}
