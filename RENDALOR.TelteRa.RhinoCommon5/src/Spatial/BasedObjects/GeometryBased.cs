/*
 * Holds a value derived from a parent geometry, which is found in the active Rhino document by its
 * identity. The subclass's GetValue computes the value lazily, and it stays cached until the
 * parent is replaced. While tracking is on, each replacement of a document object is checked
 * against the parent identity. A match swaps in the new geometry, clears the cache, raises
 * ParentChanged and then calls OnDocumentObjectChanged. Dispose removes the document subscription.
 */
using RENDALOR.TelteRa.RhinoCommon5.Display;
using RENDALOR.TelteRa.RhinoCommon5.Interactivity.Selections;
using RENDALOR.UI.Display;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using System;
using System.Runtime.Serialization;
using Drawing = System.Drawing;

namespace RENDALOR.TelteRa.RhinoCommon5.Spatial.BasedObjects
{
	[DataContract]
	public abstract class GeometryBased<TParent, T> : RENDALOR.UI.Interactivity.Selections.SelectableBase, IDisposable, IGeometryBased, IRhinoSelectable where TParent : class where T : class
	{
		public event EventHandler<GeometryBasedParentChangedArgs> ParentChanged;
		protected internal void NotifyParentChanged() => ParentChanged?.Invoke(this, new GeometryBasedParentChangedArgs(this));

		[Newtonsoft.Json.JsonConstructor]
		protected GeometryBased(Guid? parentIdentity = null, bool trackParentChanges = true)
			: base(true)
		{
			// The parent is resolved before tracking is set. With no active document or an
			// unmatched id, Parent stays null, and so does Value.
			if (parentIdentity != null) SetParent((Guid)parentIdentity);
			TracksParentChanges = trackParentChanges;
		}

		protected GeometryBased(TParent parent, Guid? parentIdentity = null, bool trackParentChanges = true)
			: base(true)
		{
			Parent = parent;
			ParentIdentity = parentIdentity;

			TracksParentChanges = trackParentChanges;
		}

		[DataMember]
		public bool TracksParentChanges
		{
			get => _tracksParentChanges;
			set
			{
				if (_tracksParentChanges)
					RhinoDoc.ReplaceRhinoObject -= OnReplacedDocumentObject;

				// Removing the handler before adding it keeps a single handler registered however
				// many times true is assigned.
				if ((_tracksParentChanges = value))
				{
					RhinoDoc.ReplaceRhinoObject -= OnReplacedDocumentObject;
					RhinoDoc.ReplaceRhinoObject += OnReplacedDocumentObject;
				}
			}
		}
		bool _tracksParentChanges;

		public Action OnDocumentObjectChanged { get; set; }

		[DataMember]
		public Guid? ParentIdentity { get; protected set; }
		public TParent Parent { get; private set; }

		/// <summary>
		/// A null result is not cached, so with no parent, or when GetValue returns null, the next
		/// read tries again.
		/// </summary>
		public virtual T Value => _value ?? (_value = (Parent != null) ? GetValue() : default);
		T _value;
		object IGeometryBased.Value => Value;

		public abstract Rhino.DocObjects.ObjectType? ReferencedDocumentObjectType { get; }
		public Guid? ReferencedDocumentObjectId => ParentIdentity;

		[DataMember]
		public virtual bool IsHidden { get; set; }

		protected abstract T GetValue();

		protected virtual void ResetValue()
		{
			_value = default;
		}

		public virtual void SetParent(Guid parentIdentity)
		{
			ParentIdentity = parentIdentity;
			// Parent becomes null when there is no active document, the id is not found, or the
			// object's geometry is not a TParent.
			Parent = RhinoDoc.ActiveDoc?.Objects.Find((Guid)ParentIdentity)?.Geometry as TParent;
		}

		protected bool SharesParentWith(GeometryBased<TParent, T> other)
		{
			var identity = ParentIdentity;
			// The same reference counts as sharing. Otherwise the identities must match, and two
			// null identities count as shared.
			return (other is null) ? false : (this == other) ? true : identity is null ? (other.ParentIdentity is null) : identity.Equals(other.ParentIdentity);
		}

		void OnReplacedDocumentObject(object sender, RhinoReplaceObjectEventArgs e)
		{
			if (!ParentIdentity.HasValue) return;

			var id = e.ObjectId;
			if (!id.Equals(ParentIdentity.Value)) return;

			OnEditedParent(e);
		}

		protected internal virtual void OnEditedParent(RhinoReplaceObjectEventArgs args)
		{
			// A replacement extrusion is converted to a Brep only when the current parent is a
			// Brep, so Brep-based objects keep a usable parent. Any other geometry that is not a
			// TParent leaves Parent null.
			Parent = (((args.NewRhinoObject.Geometry.ObjectType is ObjectType.Extrusion) && Parent is Brep) ?
				((Extrusion)args.NewRhinoObject.Geometry).ToBrep() :
				args.NewRhinoObject.Geometry) as TParent;

			ResetValue();
			NotifyParentChanged();
			OnDocumentObjectChanged?.Invoke();
		}

		public virtual BoundingBox GetBoundingBox()
		{
			// A value that is neither a RhinoObject nor a GeometryBase throws, so subclasses with
			// such values must override this.
			var obj = Value as RhinoObject;
			var geo = Value as GeometryBase;

			var geom = obj?.Geometry ?? geo;

			return
				geom?.GetBoundingBox(false) ??
				throw new NotImplementedException("The bounding box of this object cannot be computed.");
		}

		public virtual void Display(DisplayPipeline pipeline)
		{
			if (IsHidden) return;

			// Ineligible items pass a null colour.
			Drawing.Color? finalColor = (!IsEligible) ? (Drawing.Color?)null : DisplaySettings.Current.SelectableColor;

			DisplayHelpers.Draw(pipeline, Value as GeometryBase, IsHovered, defaultColor: finalColor);
		}

		public void Dispose()
		{
			RhinoDoc.ReplaceRhinoObject -= OnReplacedDocumentObject;
		}
	};
}
