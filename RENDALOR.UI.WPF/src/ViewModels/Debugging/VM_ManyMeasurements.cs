/*
 * Exposes seven Length values for a property grid, all in the Measurements category and all
 * starting from the same three metre values. Each property reads its own backing field. Its setter
 * stores the new value and raises OnPropertyChanged only when that value differs from the stored
 * one, so assigning an equal Length sends no notification. The grid reads the Xceed and
 * System.ComponentModel attributes to group, order and describe each entry.
 */
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using RENDALOR.UI.ViewModels;
using RENDALOR.Units.Length;

namespace RENDALOR.UI.WPF.ViewModels.Debugging;
public class VM_ManyMeasurements: VM_Base
{
    /// <summary>
    /// Each backing field is given its own separately constructed Length, built from three
    /// arguments cast to m.
    /// </summary>
    Length _UnitLength = new((m)666.666, (m)664, (m)668);
    /// <summary>
    /// The order value 1 applies only in the grid's categorized view. Every property here uses 1,
    /// so this attribute does not set them apart from one another.
    /// </summary>
    [PropertyOrder(1, UsageContextEnum.Categorized)]
    [System.ComponentModel.Category("Measurements")]
    [System.ComponentModel.Description("Measurement documentation.")]
    public Length Measurement
    {
        get => _UnitLength;
        // The field is assigned before the notification is raised, so a handler reading
        // Measurement during OnPropertyChanged already sees the new value.
        set{ if (_UnitLength != value) { _UnitLength = value; OnPropertyChanged(); } }
    }
    #region Multiple some-measurements properties 
    Length _UnitLength1 = new((m)666.666, (m)664, (m)668);
    [PropertyOrder(1, UsageContextEnum.Categorized), System.ComponentModel.Category("Measurements"), System.ComponentModel.Description("Measurement documentation.")]
    public Length Measurement1
    {
        get => _UnitLength1;
        set{ if (_UnitLength1 != value) { _UnitLength1 = value; OnPropertyChanged(); } }
    }
    Length _UnitLength2 = new((m)666.666, (m)664, (m)668);
    [PropertyOrder(1, UsageContextEnum.Categorized), System.ComponentModel.Category("Measurements"), System.ComponentModel.Description("Measurement documentation.")]
    public Length Measurement2
    {
        get => _UnitLength2;
        set{ if (_UnitLength2 != value) { _UnitLength2 = value; OnPropertyChanged(); } }
    }
    Length _UnitLength3 = new((m)666.666, (m)664, (m)668);
    [PropertyOrder(1, UsageContextEnum.Categorized), System.ComponentModel.Category("Measurements"), System.ComponentModel.Description("Measurement documentation.")]
    public Length Measurement3
    {
        get => _UnitLength3;
        set{ if (_UnitLength3 != value) { _UnitLength3 = value; OnPropertyChanged(); } }
    }
    Length _UnitLength4 = new((m)666.666, (m)664, (m)668);
    [PropertyOrder(1, UsageContextEnum.Categorized), System.ComponentModel.Category("Measurements"), System.ComponentModel.Description("Measurement documentation.")]
    public Length Measurement4
    {
        get => _UnitLength4;
        set{ if (_UnitLength4 != value) { _UnitLength4 = value; OnPropertyChanged(); } }
    }
    Length _UnitLength5 = new((m)666.666, (m)664, (m)668);
    [PropertyOrder(1, UsageContextEnum.Categorized), System.ComponentModel.Category("Measurements"), System.ComponentModel.Description("Measurement documentation.")]
    public Length Measurement5
    {
        get => _UnitLength5;
        set{ if (_UnitLength5 != value) { _UnitLength5 = value; OnPropertyChanged(); } }
    }
    Length _UnitLength6 = new((m)666.666, (m)664, (m)668);
    [PropertyOrder(1, UsageContextEnum.Categorized), System.ComponentModel.Category("Measurements"), System.ComponentModel.Description("Measurement documentation.")]
    public Length Measurement6
    {
        get => _UnitLength6;
        set{ if (_UnitLength6 != value) { _UnitLength6 = value; OnPropertyChanged(); } }
    }
    #endregion
}
