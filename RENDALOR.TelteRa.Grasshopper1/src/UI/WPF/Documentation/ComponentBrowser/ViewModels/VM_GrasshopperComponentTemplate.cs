/*
 * Builds the browser entry for a component template: a display name, a readable path and a
 * lowercased path-element list. The path is formed from the component proxy's name followed by the
 * template's non-default parents. Every non-obsolete overload becomes a numbered child view model,
 * exposed through a collection view. The first kept overload starts out selected.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Grasshopper.GUI;
using Grasshopper.Kernel;
using RENDALOR.Reflection;
using RENDALOR.UI.WPF.Runtime;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WPF.Documentation.ComponentBrowser.ViewModels
{
    public class VM_GrasshopperComponentTemplate : VM_GrasshopperComponentBase
    {
        private VM_GrasshopperComponentOverload _selectedOverload;

        internal ObservableCollection<VM_GrasshopperComponentOverload> UnsortedOverloads { get; }
            = new ObservableCollection<VM_GrasshopperComponentOverload>();
        
        #region Constants

        protected const string Separator = " / ";

        #endregion

        #region Constructors

        public VM_GrasshopperComponentTemplate(IGH_ObjectProxy proxy, FunctionSet template, List<Function> overloads, List<FunctionSet> parents) : base(proxy)
        {
            Template = template;
            Parents = parents;

            // The path begins with the component's own name, followed by the names of non-default
            // parents in list order.
            var path = new List<string>{proxy.Desc.Name};
            if (Parents != null)
                path.AddRange(Parents.Where(parent => parent.IsDefault == false).Select(parent => parent.Name));

            // A default template has no name of its own, so it takes the last path element as its
            // name and drops it from the path. For example, proxy "Box" with parents [default,
            // "Create"] gives Name "Create", Path "Box" and ComparableName "Box / Create". A
            // non-default template "Corner" instead gives Name "Corner" and Path "Box / Create".
            if (template.IsDefault == false)
            {
                Name = template.Name;
            }
            else
            {
                Name = path[path.Count - 1];
                path.RemoveAt(path.Count - 1);
            }

            // Elements are lowercased and have zero-width spaces stripped, so they can be compared
            // as plain text.
            PathElements = path.Select(e => e.ToLowerInvariant().Replace("\x200b", "")).ToList();
            Path = string.Join(Separator, path);

            // Path is empty only for a default template with no non-default parents, and in that
            // case the name stands alone.
            ComparableName = string.IsNullOrEmpty(Path)
                ? Name
                : $"{Path}{Separator}{Name}";

            Nickname = template.CondensedName;
            Description = Template.Description;
            Icon = UIClient.Resources.RetrieveIcon(Template) ?? GH_StandardIcons.UnknownObjectIcon_24x24;
            IsObsolete = Template.IsObsolete;

            // Every overload shares this one list: the template's parents followed by the template
            // itself.
            var overloadParents = new List<FunctionSet>();
            if (parents != null)
                overloadParents.AddRange(parents);
            overloadParents.Add(template);

            for (var i = 0; i < overloads.Count; ++i)
            {
                var overload = overloads[i];
                // Obsolete overloads are skipped before numbering, so indices stay consecutive.
                // For example, overloads [A, obsolete B, C] give A Index 1 and C Index 2.
                if (overload.IsObsolete)
                    continue;
                
                UnsortedOverloads.Add(new VM_GrasshopperComponentOverload(proxy, overload, UnsortedOverloads.Count, overloadParents));
            }
            
            Overloads = CollectionViewSource.GetDefaultView(UnsortedOverloads);
            // Writing the field directly sets the initial selection without raising a
            // notification. The selection is null when no overload was kept.
            _selectedOverload = UnsortedOverloads.FirstOrDefault();
        }
        
        #endregion

        #region Properties

        public string Path                                                        { get; }
        public IReadOnlyList<string> PathElements                                 { get; }
        protected internal FunctionSet Template                                   { get; }
        protected List<FunctionSet> Parents                                       { get; }
        public ICollectionView Overloads                                          { get; }
        public VM_GrasshopperComponentOverload SelectedOverload
        {
            get => _selectedOverload;
            set
            {
                if (Equals(_selectedOverload, value))
                    return;

                _selectedOverload = value;
                OnPropertyChanged(nameof(SelectedOverload));
            }
        }

        #endregion
    }
}
