/*
 * Keeps a property on a target object in step with a property on an INotifyPropertyChanged source
 * by copying values through PropertyDescriptors whenever a change event fires. The Source and
 * Target setters detach from the old object before attaching to the new one, and an IBindable
 * participant also has this binding added to or removed from its Bindings. Source changes are
 * copied to the target in any mode, while target changes flow back only when Mode is not OneWay.
 * Two flags mark a write in progress, so the event raised by that write is not copied back.
 * Dispose detaches both ends and clears every reference.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using RENDALOR.Alerts;
using RENDALOR.Resources;

namespace RENDALOR.Bindings
{
   [DataContract]
   public class Binding : IEquatable<Binding>, IDisposable
   {
      private BindingMode _mode;
      private INotifyPropertyChanged _source;
      private object _target;

      /// <summary>
      /// Binds the target property to the source property; a two-way binding also carries target
      /// changes back to the source.
      /// </summary>
      public Binding(INotifyPropertyChanged source, PropertyDescriptor sourceProperty, object target, PropertyDescriptor targetProperty, BindingMode mode = BindingMode.OneWay)
      {
         // The descriptors and mode are assigned before Source, so the handlers already have what
         // they read as soon as a subscription exists.
         SourceProperty = sourceProperty;
         TargetProperty = targetProperty;
         _mode = mode;
         Source = source;
         // In OneWay mode the field is assigned directly and the target is never watched. Other
         // modes go through the Target setter, which subscribes and throws if the target does not
         // implement INotifyPropertyChanged.
         if (mode == BindingMode.OneWay) _target = target;
         else Target = target;
      }

      [DataMember]
      public BindingMode Mode
      {
         get { return _mode; }
         // ChangeMode compares the old and new values, so the old one must be captured before the
         // field is overwritten.
         protected set
         {
            BindingMode previousMode = _mode;
            _mode = value;
            ChangeMode(previousMode, _mode);
         }
      }

      [DataMember]
      public INotifyPropertyChanged Source
      {
         get { return _source; }
         protected set
         {
            UnsubscribeFromSource();
            _source = value;
            SubscribeToSource();
         }
      }

      [DataMember]
      public PropertyDescriptor SourceProperty { get; set; }

      protected bool IsSourcePropertyChanging { get; set; }

      [DataMember]
      public object Target
      {
         get { return _target; }
         // The old target is detached before the new value is stored. SubscribeToTarget then
         // throws for a value without INotifyPropertyChanged, including null, leaving the binding
         // pointing at an unwatched object.
         protected set
         {
            UnsubscribeFromTarget();
            _target = value;
            SubscribeToTarget();
         }
      }

      [DataMember]
      public PropertyDescriptor TargetProperty { get; set; }

      protected bool IsTargetPropertyChanging { get; set; }

      public override string ToString()
      {
         string source = Source?.ToString() + "@" + SourceProperty.Name;
         string target = Target?.ToString() + "@" + TargetProperty.Name;
         return $"Binding from {source} to {target}";
      }

      protected void ChangeMode(BindingMode previousMode, BindingMode newMode)
      {
         // Leaving OneWay starts watching the target. A change from any other mode stops watching
         // it.
         if (previousMode == newMode) return;
         if (previousMode == BindingMode.OneWay)
         {
            SubscribeToTarget();
         }
         else
         {
            UnsubscribeFromTarget();
         }
      }

      protected void SubscribeToSource()
      {
         if (Source == null) return;
         if (Source is IBindable bindable)
         {
            bindable.Bindings.Add(this);
         }
         // Removing the handler before adding it keeps at most one copy of this binding's handler
         // on the source, even across repeated calls.
         Source.PropertyChanged -= OnSourceObjectChanged;
         Source.PropertyChanged += OnSourceObjectChanged;
      }

      protected void UnsubscribeFromSource()
      {
         if (Source == null) return;
         Source.PropertyChanged -= OnSourceObjectChanged;
         if (Source is IBindable bindable)
         {
            bindable.Bindings.Remove(this);
         }
      }

      protected bool SubscribeToTarget()
      {
         if (Target is INotifyPropertyChanged target)
         {
            target.PropertyChanged -= OnTargetObjectChanged;
            target.PropertyChanged += OnTargetObjectChanged;
         }
         else
         {
            throw new ArgumentInvalidAlert(AlertTopics.Argument, AlertLevel.Error, "Binding subscription failed.", $"The specified target object does not implement {nameof(INotifyPropertyChanged)}, and thus cannot be monitored.");
         }
         if (Target is IBindable bindable)
         {
            bindable.Bindings.Add(this);
         }
         return true;
      }

      protected void UnsubscribeFromTarget()
      {
         if (Target == null) return;
         if (Target is INotifyPropertyChanged target)
         {
            target.PropertyChanged -= OnTargetObjectChanged;
         }
         if (Target is IBindable bindable)
         {
            bindable.Bindings.Remove(this);
         }
      }

      protected virtual void OnSourceObjectChanged(object sender, PropertyChangedEventArgs args)
      {
         string propertyName = args?.PropertyName;
         // A null or empty PropertyName signals that every property may have changed, so it counts
         // as a match. For example, "" or null triggers a copy, while a name other than
         // SourceProperty.Name is ignored.
         if (!string.IsNullOrEmpty(propertyName) && !args.PropertyName.Equals(SourceProperty.Name)) return;
         if (TargetProperty == null) return;
         // Ignores the event while a target-to-source write from this binding is still running.
         if (Mode == BindingMode.OneWay && IsTargetPropertyChanging) return;
         if (Target == null) return;
         try
         {
            // While this flag is set, OnTargetObjectChanged returns at once, so the event raised
            // by this SetValue is not echoed back to the source. The finally block clears the flag
            // even if a getter or setter throws.
            IsSourcePropertyChanging = true;
            TargetProperty.SetValue(Target, SourceProperty.GetValue(Source));
         }
         finally
         {
            IsSourcePropertyChanging = false;
         }
      }

      protected virtual void OnTargetObjectChanged(object sender, PropertyChangedEventArgs args)
      {
         string propertyName = args?.PropertyName;
         if (!string.IsNullOrEmpty(propertyName) && !args.PropertyName.Equals(TargetProperty.Name)) return;
         // Blocks the echo of a source-to-target copy that is still in progress.
         if (IsSourcePropertyChanging) return;
         if (SourceProperty == null) return;
         if (Mode == BindingMode.OneWay) return;
         if (Source == null) return;
         try
         {
            // Mirrors the source flag: OnSourceObjectChanged skips events only when Mode is
            // OneWay, so in other modes the echo is stopped by this handler's own check on the
            // source flag.
            IsTargetPropertyChanging = true;
            SourceProperty.SetValue(Source, TargetProperty.GetValue(Target));
         }
         finally
         {
            IsTargetPropertyChanging = false;
         }
      }

      public override bool Equals(object other)
      {
         return Equals(other as Binding);
      }

      public virtual bool Equals(Binding other)
      {
         if (other == null) return false;
         if (ReferenceEquals(this, other)) return true;
         // Two distinct bindings with the same mode, endpoints and descriptors compare equal.
         if (_mode != other._mode) return false;
         if (!Equals(_source, other._source)) return false;
         if (!Equals(_target, other._target)) return false;
         if (!Equals(SourceProperty, other.SourceProperty)) return false;
         if (!Equals(TargetProperty, other.TargetProperty)) return false;
         return true;
      }

      public override int GetHashCode()
      {
         unchecked
         {
            // Combines the same five members that Equals compares, multiplying by 397 at each
            // step; unchecked lets overflow wrap. The hash follows Source and Target, so it
            // changes when either is reassigned.
            int hashCode = (int)_mode;
            hashCode = (hashCode * 397) ^ (_source != null ? _source.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (_target != null ? _target.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (SourceProperty != null ? SourceProperty.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (TargetProperty != null ? TargetProperty.GetHashCode() : 0);
            return hashCode;
         }
      }

      public void Dispose()
      {
         Dispose(true);
      }

      protected bool IsBeingDisposed;
      protected virtual void Dispose(bool disposing)
      {
         // The flag stops re-entry while disposal is running and is cleared in finally. A second
         // Dispose runs again, but both unsubscribe calls return early on null.
         if (!disposing || IsBeingDisposed) return;
         try
         {
            IsBeingDisposed = true;
            UnsubscribeFromSource();
            UnsubscribeFromTarget();
            _source = null;
            _target = null;
            SourceProperty = null;
            TargetProperty = null;
         }
         finally
         {
            IsBeingDisposed = false;
         }
      }
   }
}
