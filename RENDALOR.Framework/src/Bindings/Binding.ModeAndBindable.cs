/*
 * Declares the two binding directions, with TwoWay as the zero default. IBindable joins identity,
 * change notification, disposal and extension properties with a BindingManager.
 */
using RENDALOR.Extensibility;
using RENDALOR.Reflection.Attributes;
using System;
using System.ComponentModel;

namespace RENDALOR.Bindings
{
    #region Enums
    public enum BindingMode
    {
        [EnumDescription("two-way")]
        TwoWay = 0,
        [EnumDescription("one-way")]
        OneWay = 1
    }
    #endregion
    #region Interfaces
    public interface IBindable : IIdentifiable, INotifyPropertyChanged, IDisposable, IExtensible
    {
        BindingManager Bindings { get;}
    }
    #endregion
}
