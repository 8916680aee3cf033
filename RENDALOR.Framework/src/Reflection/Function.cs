/*
 * Describes a method or constructor marked for the framework as an identifiable signature, and
 * lets callers invoke it. The reflection constructor copies id, name and display data from the
 * FunctionAttribute, then sorts the method's parameters into inputs, outputs, cached and rendered
 * lists. It also resolves the special parameters that the background, view and frontend attributes
 * name. Everything is computed once at construction and exposed read-only. Identity rests on Id
 * alone, so two instances with the same Id compare equal and hash alike.
 */
using RENDALOR.Reflection.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace RENDALOR.Reflection
{
    public class Function : IdentifiableSignature, IEquatable<Function>
    {
        public Function(Guid id, string name, string condensedName = null, string description = null, int order = -1, string icon = null, bool isObsolete = false)
            : base(id, name, condensedName, description, order, icon, isObsolete) { }

        /// <summary>
        /// Describes a method or constructor marked with a FunctionAttribute: its parameters in
        /// their order, the visible ones split into inputs and outputs (out parameters), and the
        /// parameters that the background, view and frontend attributes name.
        /// </summary>
        public Function(MethodBase method, FunctionAttribute attribute, bool isObsolete, BackgroundAttribute background, ViewAttribute view, LicensedAttribute license, FrontendAgentAttribute frontendAgent)
            : this(attribute.Id, attribute.Name, attribute.CondensedName, attribute.Description, attribute.Order, attribute.Icon, isObsolete || attribute.IsObsolete)
        {
            Method = method;
            Attribute = attribute;
            Background = background;
            View = view;
            License = license;
            FrontendAgent = frontendAgent;
            // The undo method is searched on the declaring type by name across public, non-public,
            // static and instance members. If it is not found, UndoMethod stays null and
            // CanBeUndone is false.
            if (!string.IsNullOrEmpty(attribute.UndoMethodName))
                UndoMethod = method.DeclaringType?.GetMethod(attribute.UndoMethodName, BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

            var parameters = method.GetParameters().Select((parameter, index) => new ParameterSignature(parameter, index)).ToList();
            Parameters = parameters;
            // Maps each signature back to its position in the method's parameter list, so a caller
            // can place a value at the right slot of the argument array passed to Invoke.
            ParameterIndex = parameters.Select((parameter, index) => (parameter, index)).ToDictionary(p => p.parameter, p => p.index);
            // Hidden parameters appear in neither Inputs nor Outputs but stay in Parameters. The
            // Cached and Rendered lists below ignore the hidden flag.
            Inputs = parameters.Where(p => !p.IsHidden && !p.IsOutParameter).ToList();
            Outputs = parameters.Where(p => !p.IsHidden && p.IsOutParameter).ToList();
            Cached = parameters.Where(p => p.IsCached).ToList();
            Rendered = parameters.Where(p => p.IsRendered).ToList();

            // Matches on the reflected parameter name and takes the first hit. A missing
            // attribute, a null name or an unmatched name each leave the property null.
            ParameterSignature Named(string parameterName) => parameterName == null ? null : parameters.FirstOrDefault(p => p.ParameterInfo?.Name == parameterName);
            WorkEnablingParameter = Named(background?.WorkEnablingParameterName);
            CancellationParameter = Named(background?.CancellationTokenParameterName);
            ProgressParameter = Named(background?.ProgressReporterParameterName);
            ViewModelParameter = Named(view?.ViewModelParameterName);
            FrontendParameter = Named(frontendAgent?.FrontendParameterName);
        }

        // Method Info

        public MethodBase Method { get; }
        public MethodInfo UndoMethod { get; }
        public bool CanBeUndone => UndoMethod != null;
        public IReadOnlyList<ParameterSignature> Parameters { get; }

        // Built on top
        public IReadOnlyList<ParameterSignature> Inputs { get; }
        public IReadOnlyList<ParameterSignature> Outputs { get; }
        public IReadOnlyList<ParameterSignature> Cached { get; }
        public IReadOnlyList<ParameterSignature> Rendered { get; }
        public Dictionary<ParameterSignature, int> ParameterIndex { get; }

        // Custom Attributes
        public FunctionAttribute Attribute { get; }

        public bool IsBackground => Background != null;
        public BackgroundAttribute Background { get; }
        public ParameterSignature WorkEnablingParameter { get; }
        public ParameterSignature CancellationParameter { get; }
        public ParameterSignature ProgressParameter { get; }

        public ViewAttribute View { get; }
        public ParameterSignature ViewModelParameter { get; }

        public LicensedAttribute License { get; }

        public FrontendAgentAttribute FrontendAgent { get; }
        public ParameterSignature FrontendParameter { get; }

        /// <summary>
        /// Pass null as instance for static methods. Any return value is discarded; values written
        /// to out parameters come back in the arguments array.
        /// </summary>
        public void Invoke(object instance = null, params object[] arguments)
        {
            this.Method.Invoke(instance, arguments);
        }

        public bool Equals(Function other)
        {
            // A null other gives false, since a Guid never equals a missing value.
            return Id.Equals(other?.Id);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Function);
        }

        /// <summary>
        /// Hashes only Id to stay consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
