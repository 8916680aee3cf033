/*
 * Wraps a Rhino document object as a selectable item that can be drawn, bounded, compared and
 * serialized. The constructor subscribes to the static RhinoDoc.ReplaceRhinoObject event. When the
 * document replaces the wrapped object, OnObjectReplaced swaps in the new object, then raises
 * ParentChanged and the OnDocumentObjectChanged callback. Dispose removes that subscription. The
 * static GetProperties helper reports what document object and geometry any SelectableBase
 * carries.
 */
using RENDALOR.TelteRa.RhinoCommon5.Display;
using RENDALOR.TelteRa.RhinoCommon5.Spatial.BasedObjects;
using RENDALOR.UI.Interactivity.Selections;
using Rhino;
using Rhino.DocObjects;
using Rhino.Display;
using Rhino.Geometry;
using System;
using System.Runtime.Serialization;

namespace RENDALOR.TelteRa.RhinoCommon5.Interactivity.Selections
{
    /// <summary>
    /// Only DataMember members are serialized: IsHidden, ParentIdentity, Value as order 1 and
    /// ReferencedDocumentObjectId as order 2. The event and the callback are not serialized.
    /// </summary>
    [DataContract()]
    public class RhinoSelectable : SelectableBase, IRhinoSelectable, IRhinoDisplayable, IDisposable, IEquatable<RhinoSelectable>
    {
        public const string SelectableSuite = "{9C0017BA-8868-4CD6-AC5E-C4A13EB91970}";

        private EventHandler<GeometryBasedParentChangedArgs> _parentChanged;

        /// <summary>
        /// A RhinoSelectable returns at once with isDocObject set, even though it also implements
        /// IRhinoSelectable. Any other item goes through its Value: a GeometryBase is returned as
        /// is, a MatrixFrame becomes a Plane, null leaves geometry null, and any other type throws
        /// NotSupportedException.
        /// </summary>
        public static void GetProperties(SelectableBase selectable, out Boolean isDocObject, out Boolean isBasedOnDocObject, out RhinoObject docObject, out Object geometry)
        {
            RhinoSelectable rhinoSelectable;
            IRhinoSelectable iRhinoSelectable;

            Object value;

            isDocObject = false;
            isBasedOnDocObject = false;
            docObject = null;
            geometry = null;

            rhinoSelectable = selectable as RhinoSelectable;
            if (rhinoSelectable != null)
            {
                isDocObject = true;
                docObject = rhinoSelectable.Value;
                geometry = docObject.Geometry;

                return;
            }

            isDocObject = false;
            iRhinoSelectable = selectable as IRhinoSelectable;
            if (iRhinoSelectable != null)
            {
                isBasedOnDocObject = true;
                // The parent is looked up in the active document, and docObject stays null when
                // there is no parent id.
                Guid? parentId = iRhinoSelectable.ParentIdentity;
                if (parentId != null)
                    docObject = RhinoDoc.ActiveDoc.Objects.Find(parentId.Value);
            }
            else
                isBasedOnDocObject = false;

            // The dynamic read is resolved at run time, so a selectable with no Value member fails
            // here rather than at compile time.
            value = ((dynamic)selectable).Value;
            if (value == null)
                return;

            geometry = value as GeometryBase;
            if (geometry != null)
                return;

            RENDALOR.Spatial.MatrixFrame frame = value as RENDALOR.Spatial.MatrixFrame;
            if (frame != null)
            {
                geometry = RENDALOR.Runtime.Converters.Converter<RENDALOR.Spatial.MatrixFrame, Plane>.From(frame);

                return;
            }

            throw new NotSupportedException(String.Format("Unknown selectable type: {0}", value.GetType()));
        }

        public RhinoSelectable(RhinoObject value, Boolean isEligible = true, Boolean isHovered = false, Boolean isSelected = false)
            : base(isEligible, isHovered, isSelected)
        {
            Value = value ?? throw new ArgumentNullException();

            // Removing the handler first keeps it from being registered twice. Because the event
            // is static, the document keeps this instance reachable until Dispose unsubscribes.
            RhinoDoc.ReplaceRhinoObject -= OnObjectReplaced;
            RhinoDoc.ReplaceRhinoObject += OnObjectReplaced;
        }

        protected internal void NotifyParentChanged()
        {
            _parentChanged?.Invoke(this, new GeometryBasedParentChangedArgs(this));
        }

        public event EventHandler<GeometryBasedParentChangedArgs> ParentChanged
        {
            add
            {
                EventHandler<GeometryBasedParentChangedArgs> oldValue;
                // Compare-exchanging null with null never changes the field; it only reads the
                // current delegate atomically.
                EventHandler<GeometryBasedParentChangedArgs> newValue = System.Threading.Interlocked.CompareExchange(ref _parentChanged, null, null);
                do
                {
                    oldValue = newValue;
                    EventHandler<GeometryBasedParentChangedArgs> currentValue = (EventHandler<GeometryBasedParentChangedArgs>)Delegate.Combine(oldValue, value);
                    // The swap succeeds only if no other thread changed the list since it was
                    // read. Otherwise the loop retries with the newer list, so concurrent adds and
                    // removes are not lost.
                    newValue = System.Threading.Interlocked.CompareExchange(ref _parentChanged, currentValue, oldValue);
                }
                while (newValue != oldValue);
            }

            remove
            {
                EventHandler<GeometryBasedParentChangedArgs> oldValue;
                EventHandler<GeometryBasedParentChangedArgs> newValue = System.Threading.Interlocked.CompareExchange(ref _parentChanged, null, null);
                do
                {
                    oldValue = newValue;
                    EventHandler<GeometryBasedParentChangedArgs> currentValue = (EventHandler<GeometryBasedParentChangedArgs>)Delegate.Remove(oldValue, value);
                    newValue = System.Threading.Interlocked.CompareExchange(ref _parentChanged, currentValue, oldValue);
                }
                while (newValue != oldValue);
            }
        }

        [DataMember()]
        public Boolean IsHidden { get; set; }

        public Action OnDocumentObjectChanged { get; set; }

        private RhinoObject _value;

        [DataMember(Order = 1)]
        public RhinoObject Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Keeps ReferencedDocumentObjectId in step with the wrapped object; assigning null
                // clears the id.
                _value = value;
                _referencedDocumentObjectId = _value?.Id;
            }
        }

        [DataMember()]
        public Guid? ParentIdentity { get; private set; }

        private Guid? _referencedDocumentObjectId;

        [DataMember(Order = 2)]
        public Guid? ReferencedDocumentObjectId
        {
            get
            {
                return _referencedDocumentObjectId;
            }
            private set
            {
                _referencedDocumentObjectId = value;
            }
        }

        public ObjectType? ReferencedDocumentObjectType
        {
            get
            {
                return Value?.ObjectType;
            }
        }

        public virtual BoundingBox GetBoundingBox()
        {
            // Passing false asks for a quick, possibly loose box rather than an accurate one.
            return Value.Geometry.GetBoundingBox(false);
        }

        public void Display(DisplayPipeline pipeline)
        {
            if (IsHidden)
                return;

            DisplayHelpers.Draw(pipeline,
                Value.Geometry, IsHovered,
                null, null, null,
                null, null, null,
                true, false);
        }

        public override string ToString()
        {
            String name;
            // For a Curve named "Rail" this yields "[Curve] Rail" followed by the id; with no name
            // it yields "[Curve]" then the id.
            if (String.IsNullOrEmpty(Value.Name))
                name = "";
            else
                name = " " + Value.Name;

            return String.Format("[{0}]{1} {2}", Value.ObjectType, name, Value.Id);
        }

        protected virtual void OnObjectReplaced(Object sender, RhinoReplaceObjectEventArgs e)
        {
            // Events for other objects are ignored, and a null stored id never matches.
            if (!e.ObjectId.Equals(ReferencedDocumentObjectId))
                return;

            // Assigning Value also updates the stored id, so later replacements match the new
            // object. ParentChanged listeners run before OnDocumentObjectChanged.
            Value = e.NewRhinoObject;
            NotifyParentChanged();

            OnDocumentObjectChanged?.Invoke();
        }

        public override Boolean Equals(Object other)
        {
            return Equals(other as RhinoSelectable);
        }

        public override Boolean Equals(ISelectable other)
        {
            return Equals(other as RhinoSelectable);
        }

        /// <summary>
        /// Equality is by document object id only. A null other gives false, and a
        /// non-RhinoSelectable passed to the overloads above becomes null through the cast.
        /// </summary>
        public Boolean Equals(RhinoSelectable other)
        {
            return Object.Equals(Value.Id, other?.Value.Id);
        }

        public void Dispose()
        {
            RhinoDoc.ReplaceRhinoObject -= OnObjectReplaced;
        }
    }
}
