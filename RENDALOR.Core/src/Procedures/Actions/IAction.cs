using RENDALOR;
using RENDALOR.Extensibility;
using RENDALOR.Graphs;
using RENDALOR.Linguistics.Export;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using System.ComponentModel;
using RENDALOR.Units;
using RENDALOR.Units.Time;

namespace RENDALOR.Procedures.Actions
{
    /// <summary>
    /// Base contract for a procedure action, an executable graph item that can be cloned and
    /// translated.
    /// </summary>
    public interface IAction : IIdentifiable, INotifyPropertyChanged, IExtensible, IGraphItem, IGraphItem<Action>, ICloneable<Action>, IExecutable, IProcedureEntity, ITranslatable
    {
        /// <summary>
        /// Represents user description, e.g. for the teaching pendant.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// The time from the beginning of the procedure to when the action starts executing.
        /// </summary>
        s StartTime { get; }
    }

    /// <summary>
    /// Action carrying typed settings; TSettings must derive from SettingsBase.
    /// </summary>
    public interface IAction<TSettings> : IAction where TSettings : SettingsBase
    {
        TSettings Settings { get; }
    }
}
