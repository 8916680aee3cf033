using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Grasshopper.Kernel;
using RENDALOR.Reflection;
using RENDALOR.Tasks;

namespace RENDALOR.TelteRa.Grasshopper1.Components
{
    public partial class GHC_Dynamic
    {
        /// <summary>
        /// Builds the engines that run the component's overload on one set of input values.
        /// </summary>
        internal static class OverloadExecutionEngineFactory
        {
            public static OverloadExecutionEngine CreateAsync(GHC_Dynamic component, Function overload, object[] arguments)
                => new OverloadExecutionEngine(component, overload, arguments, true);

            public static OverloadExecutionEngine CreateSynchronous(GHC_Dynamic component, Function overload, object[] arguments)
                => new OverloadExecutionEngine(component, overload, arguments, false);
        }

        internal static class ExecutionProxies
        {
            public static OverloadExecutor Executor { get; } = new OverloadExecutor();
        }

        internal sealed class OverloadExecutor
        {
            public object ExecuteFunction(OverloadExecutionEngine engine) => engine.Execute();

            public object ExecuteFunctionAsync(OverloadExecutionEngine engine) => engine.Execute();
        }

        /// <summary>
        /// Places the input values at their positions among the method's parameters, fills the hidden
        /// ones (cancellation, progress, catalog item), invokes the method and stores its out values
        /// as the outputs of the iteration the engine was made for.
        /// </summary>
        internal sealed class OverloadExecutionEngine
        {
            private readonly GHC_Dynamic _component;
            private readonly Function _overload;
            private readonly object[] _arguments;
            private readonly bool _isAsync;
            private readonly int _iteration;

            public event EventHandler<double> ProgressChanged;

            public OverloadExecutionEngine(GHC_Dynamic component, Function overload, object[] arguments, bool isAsync)
            {
                _component = component;
                _overload = overload;
                _arguments = arguments;
                _isAsync = isAsync;
                _iteration = component.Iteration;
            }

            public object Execute()
            {
                var signatures = _overload.Parameters;
                var values = new object[signatures.Count];
                var parameters = _component.Parameters;

                for (int i = 0; i < _component.Params.Input.Count && i < _arguments.Length; i++)
                {
                    if (parameters.Signatures.TryGetValue(_component.Params.Input[i], out var signature))
                        values[_overload.ParameterIndex[signature]] = _arguments[i];
                }

                // Cached parameters get back what the previous run of this iteration left in them.
                _component.CachedObjects.TryGetValue(_iteration, out var priorObject);
                var prior = priorObject as Dictionary<ParameterSignature, object>;

                for (int i = 0; i < signatures.Count; i++)
                {
                    var signature = signatures[i];
                    if (signature.IsCached && values[i] == null && prior != null && prior.TryGetValue(signature, out var cachedValue))
                        values[i] = cachedValue;

                    if (signature.Equals(_overload.CancellationParameter))
                        values[i] = _isAsync && _component.CancellationTokenSource != null ? _component.CancellationTokenSource.Token : CancellationToken.None;
                    else if (signature.Equals(_overload.ProgressParameter))
                    {
                        var progress = new BackgroundProgress();
                        progress.ProgressChanged += (sender, value) => ProgressChanged?.Invoke(this, value);
                        values[i] = progress;
                    }
                    else if (signature.IsFromCatalog && values[i] == null)
                        values[i] = _component.CatalogItemInstance;
                    else if (signature.IsHidden && values[i] == null && signature.HasDefault)
                        values[i] = signature.Default;
                    else if (values[i] == null && !signature.IsOutParameter && signature.Type.IsValueType)
                        values[i] = Activator.CreateInstance(signature.Type);
                }

                object result;
                if (_overload.Method is ConstructorInfo constructor)
                    result = constructor.Invoke(values);
                else
                    result = _overload.Method.Invoke(null, values);

                var outputs = new Dictionary<IGH_Param, object>();
                foreach (var output in _overload.Outputs)
                {
                    if (parameters.Parameters.TryGetValue(output, out var param))
                        outputs[param] = values[_overload.ParameterIndex[output]];
                }

                var cached = new Dictionary<ParameterSignature, object>();
                foreach (var signature in _overload.Cached)
                    cached[signature] = values[_overload.ParameterIndex[signature]];

                var rendered = new Dictionary<ParameterSignature, List<IIdentifiable>>();
                foreach (var signature in _overload.Rendered)
                {
                    var value = values[_overload.ParameterIndex[signature]];
                    rendered[signature] = value is IIdentifiable identifiable
                        ? new List<IIdentifiable> { identifiable }
                        : (value as IEnumerable)?.OfType<IIdentifiable>().ToList() ?? new List<IIdentifiable>();
                }

                lock (_component.OutputData)
                {
                    _component.OutputData[_iteration] = outputs;
                    _component.CachedObjects[_iteration] = cached;
                    _component.Visualized[_iteration] = rendered;
                }

                return result ?? outputs;
            }
        }
    }
}
