/*
 * Wraps procedure actions as tree nodes for the editor, either around an existing action or around
 * a ProcedureBuilder that previews a new one. The standard constructor builds the whole subtree up
 * front by walking the procedure's out-vertices. Action, Alias and IsBuilder switch between the
 * builder and the stored action, depending on whether a builder exists and is unlocked. Children
 * are exposed only for an unlocked ActionSet that has at least one child. Cloning deep-copies the
 * builder, the action and the visible children, and reparents each cloned child to the new copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using RENDALOR.Procedures.Builders;
using RENDALOR.UI.ViewModels;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Procedures {
    public class VM_ActionProxy : VM_Base, ICloneable<VM_ActionProxy>, INested {
        private readonly RENDALOR.Procedures.Actions.Action _action;
        private VM_ActionProxy _parent;
        private readonly ObservableCollection<VM_ActionProxy> _children;
        
        // ---------------------------------------------------------
        // CONSTRUCTORS
        // ---------------------------------------------------------
        
        // Standard Proxy (Existing Action)
        public VM_ActionProxy(VM_ActionProxy? parent, RENDALOR.Procedures.Actions.Action action, Procedure procedure) {
            _parent = parent;
            _action = action;

            ObservableCollection<VM_ActionProxy> childrenList = new ObservableCollection<VM_ActionProxy>();
            // Each out-vertex becomes a child proxy whose parent is this node, so the recursion
            // mirrors the procedure graph below the action.
            foreach (var child in procedure.OutVertices(action)) {
                childrenList.Add(new VM_ActionProxy(this, child, procedure));
            }
            _children = childrenList;
        }

        // Builder Proxy (New Action Preview)
        public VM_ActionProxy(VM_ActionProxy? parent, ProcedureBuilder builder) {
            _parent = parent;
            _children = new ObservableCollection<VM_ActionProxy>();
            // No action is stored here; Action returns Builder.Root while the builder is unlocked.
            Builder = builder;
        }

        // Clone Constructor
        protected VM_ActionProxy(VM_ActionProxy clonee) {
            _parent = clonee.Parent;
            // Builder stays null when the clonee has none; otherwise it is cloned and cast back to
            // ProcedureBuilder.
            Builder = (ProcedureBuilder)clonee.Builder?.Clone();
            _action = clonee.Action?.Clone();
            
            ObservableCollection<VM_ActionProxy> childrenList = new ObservableCollection<VM_ActionProxy>();
            // Children is null unless the clonee can expand, so a locked or childless node is
            // cloned without children.
            if (clonee.Children != null) {
                foreach (var child in clonee.Children) {
                    var childClone = child.Clone();
                    // The child's clone constructor copied the old parent, so it is pointed at
                    // this new copy here.
                    childClone.Parent = this;
                    childrenList.Add(childClone);
                }
            }
            _children = childrenList;
        }

        #region // ---------------- PROPERTIES ------------------
        
        protected internal RENDALOR.Procedures.Actions.Action Action {
            get => IsBuilder ? Builder.Root : _action;
        }

        protected internal ProcedureBuilder? Builder { get; }
        
        public bool IsBuilder => Builder != null && !Builder.Locked;
        
        #endregion

        #region // -------------- UI PROPERTIES -----------------

        public string? Alias
        {
            // For a stored action the alias is the ToString text before the first colon, with
            // trailing spaces trimmed: "Walk : step" gives "Walk".
            get => IsBuilder 
                ? Builder?.Identity.Alias
                : Action?.ToString().Split(':')[0].TrimEnd(' ');
            set {
                var old = Alias;
                // The new value is compared ordinally with the current getter result, so assigning
                // the same text raises no change notification.
                if (string.Equals(old, value, StringComparison.Ordinal)) return;

                // For non-builder proxies the action is cast to Identified, and that cast throws
                // if the action is not Identified.
                if (IsBuilder) Builder.Identity.Alias = value;
                else ((Identified)Action).Identity.Alias = value;
                
                OnPropertyChanged(nameof(Alias));
            }
        }
        
        public string? Description {
            get {
                var items = Action?.ToString().Split(':');
                // Only the segment after the first colon is kept, with leading spaces trimmed:
                // "Walk: step: fast" gives "step".
                return items?.Length >= 2 ? items[1].TrimStart(' ') : null; 
            }
        }

        public VM_ActionProxy? Parent
        {
            get => _parent;
            set {
                if (Equals(_parent, value)) return;
                _parent = value;
                OnPropertyChanged(nameof(Parent));
            }
        }
        
        /// <summary>
        /// Returns null rather than an empty collection when the node cannot expand.
        /// </summary>
        public ObservableCollection<VM_ActionProxy>? Children => CanExpand ? _children : null;
        
        public bool CanExpand => AcceptsChildren && (_children?.Count > 0);
        
        public bool AcceptsChildren
        {
            get
            {
                if (IsBuilder) return false; 
                if (Action is ActionSet actionSet)
                    return !actionSet.Locked;
                return false;
            }
        }
        #endregion

        public IEnumerable GetNestedItems() {
            // Nested items come from Children, so they are null for nodes that cannot expand.
            return Children;
        }
        
        public VM_ActionProxy Clone() => new VM_ActionProxy(this);
    }
}
