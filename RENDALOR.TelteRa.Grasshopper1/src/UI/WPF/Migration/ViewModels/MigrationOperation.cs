/*
 * Choices for each migration item: ignore, update or delete.
 */
namespace RENDALOR.TelteRa.Grasshopper1.UI.WPF.Migration.ViewModels
{
    public enum MigrationOperation
    {
        Ignore,
        Update,
        Delete
    }
}
