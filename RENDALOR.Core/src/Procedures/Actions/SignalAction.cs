/*
 * Builds procedures that change electric signal states, and applies those changes when the
 * procedure runs. Each static wrapper takes one signal or a list of signals. It builds a new
 * Procedure that keeps the previous instance's identity and adds one SignalAction vertex per
 * signal, then refreshes the simulation graph. The target tension is computed once, at build time,
 * from a clone of the signal's current state by SetAnalogSignalState or SetDigitalSignalState.
 * Later, InitializePlanning rejects invalid signal and effect pairs and can run Execute during
 * solving. Execute writes the result into the signal's State.
 */
using Newtonsoft.Json;
using RENDALOR.Alerts;
using RENDALOR.Communications;
using RENDALOR.Helpers;
using RENDALOR.Procedures.Executors;
using RENDALOR.Procedures.Solvers;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Resources;
using RENDALOR.Units.Electrical;
using V = RENDALOR.Units.Electrical.Voltage;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RENDALOR.Procedures.Actions
{
    /// <summary>
    /// An action that sets the state of a specified <see cref="ElectricSignal"/>.
    /// For use in procedure, unique to workcell composition.
    /// </summary>
    [DataContract]
    public class SignalAction : Action<SignalActionSettings>
    {
        /// <summary>
        /// Each identifier is shared by the single-signal and multi-signal overloads through their
        /// FunctionSet attributes, which places both overloads in one set.
        /// </summary>
        private const string AnalogSet = "90477b4c-6af9-429a-870a-8e659380cb31";
        private const string DigitalSet = "5b5437e3-16c4-46f4-b05b-f44e4b0bd643";

        /// <summary>
        /// Creates an action that sets the state of a specified <see cref="ElectricSignal"/>.
        /// </summary>
        protected internal SignalAction(SignalAction clonee, bool keepIdentity = false) : base(clonee, keepIdentity) { }

        // Constructors
        [JsonConstructor]
        public SignalAction(SignalActionSettings settings, string alias = null) : base(settings, alias) { }

        /// <summary>
        /// A boolean maps to the ends of the signal's range: true gives Range.Max and false gives
        /// Range.Min, so with a 0 to 24 range true stores 24.
        /// </summary>
        public SignalAction(ElectricSignal signal, bool value, string alias = null) : base(new SignalActionSettings(signal, SignalEffect.Set, 
            value ? signal.State.Range.Max : signal.State.Range.Min), alias) { }

        public SignalAction(ElectricSignal signal, ElectricTension value, string alias = null) : base(new SignalActionSettings(signal, 
            SignalEffect.Set, value), alias) { }

        public SignalAction(ElectricSignal signal, SignalEffect effect, ElectricTension value, string alias = null) : 
            base(new SignalActionSettings(signal, effect, value), alias) { }


        /// <summary>
        /// Constructor intended to be called by derived classes.
        /// </summary>
        public SignalAction(Procedure procedure, Action parent, SignalActionSettings settings, string alias = null) : 
            base(procedure, parent, settings, alias) { }




        // === SUITE WRAPPERS ===

        // ANALOG


        [FunctionSuite("{DB6CD449-C8B8-4ECB-83FF-67F886ABE394}", "Set Signal State", "SignalState", "Sets the state of one or multiple signals.", 1,
            "Change Signal"), FunctionSubcategory("29a37701-d91a-4ca0-94b3-fc6d6c1da35e"), FunctionCategory("a1d340cf-f935-4134-b483-54de01828f3a")]
        [FunctionSet(AnalogSet, "Analog State", "AnalogState", "Sets the state of an analog output electric signal.", 1)]
        [Function("{43F55E67-8992-4933-9951-CA1C8206257D}", "Set Analog Output Signal", "SetAO", "", 0)]
        public static void SetAnalogState([Cached(true), Hidden] ref Procedure instance, [Default(null)] string alias, ElectricSignal signal,
            [Default(SignalEffect.Set)]SignalEffect effect, [Default(24d)] ElectricTension tension, out Procedure action)
        {
            // Default title, if not set
            if (string.IsNullOrEmpty(alias))
                alias = $"{ effect.Description().ToSentenceCase() } { signal }";
            // The previous instance's identity is reused when there is one, so repeated calls keep
            // the same identity. The nested initializer sets Alias on that Identity object and
            // does not replace the object.
            instance = new Procedure(null, instance?.Identity) { Identity = { Alias = alias } };
            // The tension is computed now from the signal's current state, so the action stores
            // the state that was current at build time.
            instance.AddDefaultRootLinkedVertex(new SignalAction(new SignalActionSettings(signal, effect, SetAnalogSignalState(signal, effect, tension)), alias));
            // The graph is rebuilt only after the vertex is added, so the simulation includes it.
            instance.UpdateSimulationGraph();
            action = instance;
        }
        [FunctionSet(AnalogSet)]
        [Function("{F915F68C-8CA0-45C9-BB01-FB9970B8AEAE}", "Set Analog Output Signals", "SetAOs", "", 1)]
        public static void SetAnalogState([Cached(true), Hidden] ref Procedure instance, [Default(null)] string alias,
            List<ElectricSignal> signal, [Default(SignalEffect.Set)] SignalEffect effect, [Default(null)]List<ElectricTension> tension,
            out Procedure action)
        {
            // Default title, if not set
            if (string.IsNullOrEmpty(alias))
                alias = $"Multiple signal changes ({ signal.Count })";
            // The procedure alias defaults to the signal count, e.g. "Multiple signal changes (3)"
            // for three signals. Each vertex below still gets its own per-signal alias.
            instance = new Procedure(null, instance?.Identity) { Identity = { Alias = alias } };
            // The tension list is aligned with the signal list, because the loop reads tension[k]
            // for every k below signal.Count. The returned list therefore needs at least as many
            // entries as there are signals.
            tension = CollectionHelpers.GetSimilarLength(signal, tension);
            for (int k = 0; k < signal.Count; k++)
            {
                ElectricSignal s0 = signal[k];
                // All signals share one effect, and each vertex hangs directly off the procedure's
                // default root.
                instance.AddDefaultRootLinkedVertex(new SignalAction(new SignalActionSettings(s0, effect, SetAnalogSignalState(s0, effect,
                    tension[k])), $"{ effect.Description().ToSentenceCase() } { s0 }"));
            }
            instance.UpdateSimulationGraph();
            action = instance;
        }

        /// <summary>
        /// Sets the state of a provided <see cref="ElectricSignal"/>.
        /// </summary>
        static ElectricTension SetAnalogSignalState(ElectricSignal signal, SignalEffect effect,
            ElectricTension tension = null)
        {
            // Only a clone is edited, so the signal's live State does not change until Execute.
            // The clone keeps the signal's range for later use.
            ElectricTension value = signal.State.Clone();
            switch (effect)
            {
                case SignalEffect.Set:
                    // Set replaces only the clone's Value with the given tension, cast to the
                    // Voltage alias. The range the clone carries is unchanged.
                    value.Value = (V)tension;
                    break;
                case SignalEffect.SetToDefault:
                    value.Value = (V)signal.Default;
                    break;
                // Any other effect, such as Invert, returns the current state unchanged.
                // InitializePlanning rejects Invert on analog signals.
                default:
                    break;
            }
            return value;
        }

        
        // DIGITAL


        [FunctionSuite("{DB6CD449-C8B8-4ECB-83FF-67F886ABE394}"), FunctionSubcategory("29a37701-d91a-4ca0-94b3-fc6d6c1da35e")]
        [FunctionSet(DigitalSet, "Digital State", "Digital State", "Sets the state of a digital output signal.", 0)]
        [Function("{B45F4E2D-C6FE-4B90-AE72-A86CFBD296ED}", "Set Digital Output Signal", "SetDO", "", 0)]
        public static void SetDigitalState([Cached(true), Hidden] ref Procedure instance, [Default(null)] string alias, ElectricSignal signal,
            [Default(SignalEffect.Set)] SignalEffect effect, [Default(null)]bool state, out Procedure action)
        {
            // Default title, if not set
            if (string.IsNullOrEmpty(alias))
                alias = $"{ effect.Description().ToSentenceCase() } { signal }";
            // This follows the same build pattern as the analog wrapper: new procedure, one
            // vertex, then a graph update.
            instance = new Procedure(null, instance?.Identity) { Identity = { Alias = alias } };
            instance.AddDefaultRootLinkedVertex(new SignalAction(new SignalActionSettings(signal, effect, SetDigitalSignalState(signal, effect,
                state)), alias));
            instance.UpdateSimulationGraph();
            action = instance;
        }
        [FunctionSet(DigitalSet)]
        [Function("{6CFE0AE7-B7AE-4001-A9E4-D0E2868C51CB}", "Set Digital Output Signals", "SetDOs", "", 1)]
        public static void SetDigitalState([Cached(true), Hidden] ref Procedure instance, [Default(null)]string alias,
            List<ElectricSignal> signal, [Default(SignalEffect.Set)] SignalEffect effect, [Default(null)]List<bool> state, out Procedure action)
        {
            // Default title, if not set
            if (string.IsNullOrEmpty(alias))
                alias = $"Multiple signal changes ({ signal.Count })";
            instance = new Procedure(null, instance?.Identity) { Identity = { Alias = alias } };
            // The bool list is aligned to the signal count so that state[k] exists for each signal
            // in the loop.
            state = CollectionHelpers.GetSimilarLength(signal, state);
            for (int k = 0; k < signal.Count; k++)
            {
                ElectricSignal s0 = signal[k];
                instance.AddDefaultRootLinkedVertex(new SignalAction(new SignalActionSettings(s0, effect, SetDigitalSignalState(s0, effect,
                    state[k])), $"{ effect.Description().ToSentenceCase() } { s0 }"));
            }
            instance.UpdateSimulationGraph();
            action = instance;
        }

        /// <summary>
        /// Sets the state of a provided <see cref="ElectricSignal"/>.
        /// </summary>
        static ElectricTension SetDigitalSignalState(ElectricSignal signal, SignalEffect effect, bool value)
        {
            // A clone again shields the live signal state. The clone's own range supplies the T0
            // and T1 levels used below.
            ElectricTension state = signal.State.Clone();
            switch (effect)
            {
                case SignalEffect.Set:
                    // Digital Set uses the range's T1 level for true and T0 for false.
                    state.Value = value ? state.Range.T1 : state.Range.T0;
                    break;
                case SignalEffect.SetToDefault:
                    state.Value = (V)signal.Default;
                    break;
                case SignalEffect.Invert:
                    // Inversion swaps only when the value equals T1 or T0 exactly. Any other value
                    // is returned unchanged. Execute does not read this precomputed value for
                    // Invert.
                    if (state.Value == state.Range.T1)
                        state.Value = state.Range.T0;
                    else if (state.Value == state.Range.T0)
                        state.Value = state.Range.T1;
                    break;
                default:
                    break;
            }
            return state;
        }


        // === EXECUTABLE IMPLEMENTATION ===


        /// <summary>
        /// Gets a string describing the <see cref="SignalAction"/>.
        /// </summary>
        public override string GetDescription() => $"{ SignalEffectDescriptions.Description(Settings.SignalEffect).ToSentenceCase() } { Settings.Signal }" +
            $"{ (Settings.SignalEffect == SignalEffect.Set ? $" to { Settings.Tension.Value }" : "") }";

        /// <summary>
        /// Gets an alias representing the type of the action, covering all generics.
        /// </summary>
        public override string TypeAlias => $"{ SignalEffectDescriptions.Description(Settings.SignalEffect).ToSentenceCase() } Signal";

        /// <summary>
        /// Clones the <see cref="ExecutableVertexBase"/> as a new object.
        /// </summary>
        public override RENDALOR.Procedures.Actions.Action Clone() => new SignalAction(this);

        /// <summary>
        /// Prepares the action for <see cref="ProcedureSolverBase"/>.
        /// </summary>
        public override void InitializePlanning(ProcedureSolverBase solver)
        {
            // The null check comes first because every later check dereferences Settings.Signal.
            if (Settings.Signal == null)
                throw new ArgumentInvalidAlert(AlertTopics.Solving, AlertLevel.Error, "Signal Not Set", "The signal of this IO Action is not a valid signal.");
            // Input signals cannot be set
            if (Settings.Signal.Direction == Direction.In && Settings.SignalEffect == SignalEffect.Set)
                throw new ArgumentInvalidAlert(AlertTopics.Solving, AlertLevel.Error, "Signal and Effect Not Compatible", "Input signals cannot have the Set effect applied to them.");
            // SetToDefault needs a default, because both the build step and Execute read
            // Signal.Default.
            if (Settings.SignalEffect == SignalEffect.SetToDefault && Settings.Signal.Default == null)
                throw new ArgumentInvalidAlert(AlertTopics.Solving, AlertLevel.Error, "Signal and Effect Not Compatible", "The given signal does not have a default value set.");
            if (Settings.SignalEffect == SignalEffect.Invert && Settings.Signal.Quantization != SignalQuantization.Digital)
                throw new ArgumentInvalidAlert(AlertTopics.Solving, AlertLevel.Error, "Signal and Effect Not Compatible", "Only digital signals can be inverted.");
            // When the solver executes during solving, the signal state changes during planning.
            // Execute is passed a null executor because it never uses the executor.
            if (solver.ExecuteDuringSolving)
                Execute(null);
        }
        /// <summary>
        /// Handles the signal action.
        /// </summary>
        public override bool Execute(ProcedureExecutorBase executor)
        {
            // The switch reads the settings at run time, so changes to Settings after construction
            // apply here.
            SignalEffect effect = Settings.SignalEffect;
            switch (effect)
            {
                case SignalEffect.Set:
                    // The tension stored at build time becomes the signal's State.
                    Settings.Signal.State = Settings.Tension;
                    break;
                case SignalEffect.SetToDefault:
                    // The default value becomes the signal's State. InitializePlanning has already
                    // rejected a missing default.
                    Settings.Signal.State = Settings.Signal.Default;
                    break;
                case SignalEffect.Invert:
                    // A non-digital invert does nothing here, which matches the rejection in
                    // InitializePlanning.
                    if (Settings.Signal.Quantization != SignalQuantization.Digital)
                        break;
                    // Inversion is decided from the live state at run time, not from the stored
                    // tension. A state below Range.Mid goes to Max, otherwise to Min. For example,
                    // with Min 0, Mid 12 and Max 24, a state of 0 becomes 24 and a state of 12
                    // becomes 0.
                    Settings.Signal.State = Settings.Signal.State < Settings.Signal.State.Range.Mid ? Settings.Signal.State.Range.Max : Settings.Signal.State.Range.Min;
                    break;
                default:
                    break;
            }
            // The action completes in a single step: it sets IsExecutionComplete and returns true
            // for every effect, including ones that changed nothing.
            return IsExecutionComplete = true;
        }
    }
}
