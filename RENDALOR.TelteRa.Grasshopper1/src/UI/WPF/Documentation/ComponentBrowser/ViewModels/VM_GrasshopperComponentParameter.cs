/*
 * Describes a single component parameter (name, nickname, description, icon and optional or broken
 * state) for display. It can be built from a live Grasshopper parameter, or from a signature that
 * is first turned into a parameter instance and then refined with signature data. Display toggles
 * and breaking-change text raise property notifications only when their value actually changes.
 * Nickname depends on UseNameAsNickname, so that setter also notifies Nickname.
 */
using System.Drawing;
using Grasshopper.Kernel;
using RENDALOR.TelteRa.Grasshopper1.Compatibility;
using RENDALOR.TelteRa.Grasshopper1.Runtime;
using RENDALOR.Reflection;
using RENDALOR.UI.ViewModels;
using RENDALOR.UI.WPF.Runtime;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WPF.Documentation.ComponentBrowser.ViewModels
{
    public class VM_GrasshopperComponentParameter : VM_Base
    {
        private readonly string _nickname;
        private bool _showNickname;
        private bool _useNameAsNickname;
        private bool _showDescription;
        private string _breakingChanges;
        
        /// <summary>
        /// The chained constructor runs first and sets IsInput and IsOptional from the parameter
        /// instance. The assignments below then overwrite them with the signature's values. For
        /// example, an input whose signature has a default becomes optional, and an output never
        /// does.
        /// </summary>
        public VM_GrasshopperComponentParameter(ParameterSignature signature, bool isInput, bool showDescription = true, bool showNickname = true)
            : this(GrasshopperClient.Parameters.CreateParameterInstance(signature), showDescription, showNickname)
        {
            IsVisible = !signature.IsHidden;
            IsInput = isInput;
            IsOptional = IsInput && signature.HasDefault;
            _breakingChanges = signature.BrokenAttribute?.BreakingChanges;
        }

        #region Properties
        
        /// <summary>
        /// Defaults to true, so parameters built directly from an IGH_Param are always visible.
        /// Only the signature constructor can hide one.
        /// </summary>
        public bool IsVisible { get; } = true;

        #endregion

        #region (De)Constructors

        public VM_GrasshopperComponentParameter(IGH_Param parameter, bool showDescription = true, bool showNickname = true)
        {
            Parameter = parameter;
            Name = Parameter.Name;
            // Lower-invariant copies support case-insensitive comparison without re-lowering the
            // text each time.
            ComparableName = Name.ToLowerInvariant();
            _nickname = Parameter.NickName;
            // A null description becomes empty, so the ToLowerInvariant on the next line cannot
            // throw.
            Description = Parameter.Description?.Trim() ?? string.Empty;
            ComparableDescription = Description.ToLowerInvariant();
            IsInput = Parameter.Kind == GH_ParamKind.input;
            // Parameters that implement IParameter supply their own bitmap. Other parameters look
            // in a bitmap cache keyed by ComponentGuid. On a miss, the 24x24 icon is read and
            // stored under that key, so later parameters of the same type reuse it.
            if (parameter is IParameter gh)
            {
                Icon = gh.BitmapIcon;
            }
            else
            {
                var icon = UIClient.Resources.RetrieveBitmap(parameter.ComponentGuid);
                if (icon == null)
                {
                    icon = parameter.Icon_24x24;
                    UIClient.Resources.Bitmaps[parameter.ComponentGuid] = icon;
                }
                
                Icon = icon;
            }

            IsOptional = IsInput && Parameter.Optional;

            _showNickname       = showNickname;
            _showDescription    = showDescription;
        }

        #endregion
        
        #region Properties

        public bool IsInput                    { get; }
        protected internal IGH_Param Parameter { get; }
        public string Name                     { get; }
        public string ComparableName           { get; }
        /// <summary>
        /// Returns Name when UseNameAsNickname is set, and otherwise the nickname captured at
        /// construction.
        /// </summary>
        public string Nickname
        {
            get => UseNameAsNickname
                ? Name
                : _nickname;
        }
        
        public bool ShowNickname
        {
            get => _showNickname;
            protected internal set
            {
                if (_showNickname == value)
                    return;
                
                _showNickname = value;
                OnPropertyChanged(nameof(ShowNickname));
            }
        }
        
        public bool UseNameAsNickname
        {
            get => _useNameAsNickname;
            protected internal set
            {
                if (_useNameAsNickname == value)
                    return;

                _useNameAsNickname = value;
                OnPropertyChanged(nameof(UseNameAsNickname));
                OnPropertyChanged(nameof(Nickname));
            }
        }
        
        public string Description                     { get; }
        public string ComparableDescription           { get; }
        public bool ShowDescription
        {
            get => _showDescription;
            protected internal set
            {
                if (_showDescription == value)
                    return;
                
                _showDescription = value;
                OnPropertyChanged(nameof(ShowDescription));
            }
        }
        
        public Bitmap Icon       { get; }
        public bool IsOptional   { get; }
        /// <summary>
        /// Derived from BreakingChanges: null or empty text means not broken. The BreakingChanges
        /// setter therefore raises change notifications for both properties.
        /// </summary>
        public bool IsBroken     => !string.IsNullOrEmpty(BreakingChanges);

        public string BreakingChanges
        {
            get => _breakingChanges;
            internal set
            {
                // Ordinal comparison where two nulls count as equal, so clearing an already-null
                // value raises no events.
                if (string.Equals(_breakingChanges, value))
                    return;
                
                _breakingChanges = value;
                OnPropertyChanged(nameof(BreakingChanges));
                OnPropertyChanged(nameof(IsBroken));
            }
        }
        
        #endregion
    }
}
