/*
 * Base for visuals that each stand for one identifiable object of type T. It stores that object,
 * the mapper, colors, selection state and a removal flag. Equality and hashing follow the
 * represented object's Identity, so two visuals that wrap distinct instances with the same
 * Identity count as one. Subclasses supply the optimization members.
 */
#region Using Directives

using RENDALOR.UI.Shells;
using System;
using System.Diagnostics;
using System.Drawing;

#endregion

namespace RENDALOR.UI.Display
{
    public abstract class VisualBase<T> : IEquatable<IVisual>, IVisual<T> where T : IIdentifiable
    {
        #region Properties

        public abstract bool CanBeOptimized { get; protected set; }
        public abstract bool TryOptimize(IShell parentShell = null);

        public IVisualMapper Mapper { get; protected set; }
        public T Represented { get; protected set; }
        object IVisual.Represented => Represented;
        public virtual Color FaintColor { get; set; }
        public virtual Color NeutralColor { get; set; }
        public virtual Color EmphasisColor { get; set; }
        public virtual Color AccentColor { get; set; }

        public bool IsSelected { get; set; } = false;
        public virtual Stopwatch Profiler { get; protected set; }
        public bool IsBeingRemoved { get; protected set; } = false;

        #endregion

        #region Method Overloads

        public override string ToString() => $"[Visual] {Represented}";

        /// <summary>
        /// The cast to T throws InvalidCastException for an object of another type instead of
        /// returning false.
        /// </summary>
        public virtual bool TrySetRepresentedObject(IVisualMapper mapper, object represented) => TrySetRepresentedObject(mapper, (T)represented);

        #endregion

        #region Methods

        /// <summary>
        /// The assignment expression evaluates to true, so this always reports success after
        /// setting the flag.
        /// </summary>
        public virtual bool InitializeRemoval() => IsBeingRemoved = true;
        public virtual bool FinalizeRemoval() => true;
        public virtual bool TrySetRepresentedObject(IVisualMapper mapper, T represented)
        {
            // The mapper is stored even when the call then returns false for a null object; for
            // value-type T the null check never applies.
            Mapper = mapper;

            if (typeof(T).IsClass && represented == null) return false;
            Represented = represented;
            return true;
        }

        public override bool Equals(object other) => Equals(other as IVisual);
        public bool Equals(IVisual other)
        {
            // If the other visual's object is not IIdentifiable, the represented objects are
            // compared with object.Equals; otherwise their Identity values are compared.
            var otherId = other != null ? other.Represented as IIdentifiable : null;
            return otherId == null ? Equals(Represented, other?.Represented) : Equals(Represented.Identity, otherId.Identity);
        }
        /// <summary>
        /// Hashes the Identity of the represented object, so two visuals equal by Identity
        /// hash the same.
        /// </summary>
        public override int GetHashCode() => Represented == null ? 0 : ((object)Represented.Identity)?.GetHashCode() ?? 0;

        #endregion
    }
}
