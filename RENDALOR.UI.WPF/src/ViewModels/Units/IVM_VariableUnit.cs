namespace RENDALOR.UI.WPF.ViewModels.Units
{
    /// <summary>
    /// A view model whose values are shown in a unit the user selects.
    /// </summary>
    public interface IVM_VariableUnit
    {
        VM_UnitSelector UnitSelector { get; }
    }
}
