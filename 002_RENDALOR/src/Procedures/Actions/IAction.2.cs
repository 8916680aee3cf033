using RENDALOR;
using RENDALOR.Extensibility;
using RENDALOR.Graphs;
using RENDALOR.Linguistics.Export;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;

namespace RENDALOR.Procedures.Actions
{
    /// <summary>
    /// Action carrying typed settings; TSettings must derive from SettingsBase.
    /// </summary>
    public interface IAction<TSettings> : IAction where TSettings : SettingsBase
    {
        TSettings Settings { get; }
    }
}
