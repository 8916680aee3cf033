/*
 * Gives a property grid one editable property for each of several built-in numeric types, plus a
 * read-only byte and a nested instance of this same class. Every setter writes its field and
 * notifies only when the value differs under !=. PropertyOrder values run from 0 to 11, which puts
 * Byte ahead of ReadOnlyByte. The nested child is created on first read, so each expansion can add
 * one more level.
 */
using RENDALOR.Reflection.Attributes;
using RENDALOR.UI.ViewModels;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace RENDALOR.UI.WPF.ViewModels.Debugging;
public class VM_NestedProperties: VM_Base
{
    /// <summary>
    /// Stays null until NestedNestedStuff is read or assigned.
    /// </summary>
    VM_NestedProperties? _nestedNestedStuff;
    byte       _byte       = 1;
    /// <summary>
    /// It has no setter, so it keeps 1 and never raises a notification.
    /// </summary>
    [PropertyOrder(1)] public byte ReadOnlyByte          { get; } = 1;
    [PropertyOrder(0)] public byte Byte                  { get => _byte;        set{ if( _byte       != value) { _byte       = value; OnPropertyChanged(); } } }
    sbyte      _sbyte      = -1;
    [PropertyOrder(2)] public sbyte SByte                { get => _sbyte;       set{ if( _sbyte      != value) { _sbyte      = value; OnPropertyChanged(); } } }
    ushort     _ushort     = 666;
    [PropertyOrder(3)] public ushort UShort              { get => _ushort;      set{ if( _ushort     != value) { _ushort     = value; OnPropertyChanged(); } } }
    short      _short      = -666;
    [PropertyOrder(4)] public short Short                { get => _short;       set{ if( _short      != value) { _short      = value; OnPropertyChanged(); } } }
    uint       _uint       = 666666;
    [PropertyOrder(5)] public uint UInt                  { get => _uint;        set{ if( _uint       != value) { _uint       = value; OnPropertyChanged(); } } }
    int        _int        = -6666666;
    [PropertyOrder(6)] public int Int                    { get => _int;         set{ if( _int        != value) { _int        = value; OnPropertyChanged(); } } }
    ulong      _ulong      = 666666666;
    [PropertyOrder(7)] public ulong ULong                { get => _ulong;       set{ if( _ulong      != value) { _ulong      = value; OnPropertyChanged(); } } }
    float      _float      = 666.666f;
    /// <summary>
    /// With float and double, != is true when either side is NaN, so assigning NaN notifies every
    /// time.
    /// </summary>
    [PropertyOrder(8)] public float Float                { get => _float;       set{ if( _float      != value) { _float      = value; OnPropertyChanged(); } } }
    double     _double     = 666.666;
    [PropertyOrder(9)] public double Double              { get => _double;      set{ if( _double     != value) { _double     = value; OnPropertyChanged(); } } }
    decimal    _decimal    = -666.666m;
    [PropertyOrder(10)]public decimal Decimal            { get => _decimal;     set{ if( _decimal    != value) { _decimal    = value; OnPropertyChanged(); } } }

    [Signature("A bird in a bird in a bird in a pig"),
     PropertyOrder(11),
     ExpandableObject]
    public VM_NestedProperties? NestedNestedStuff         { get => _nestedNestedStuff ??= new(); set{ if( _nestedNestedStuff       != value) { _nestedNestedStuff       = value; OnPropertyChanged(); } } }
}
