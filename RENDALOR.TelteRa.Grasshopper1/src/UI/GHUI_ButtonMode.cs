/*
 * Two modes for UI buttons: Press and Toggle.
 */
namespace RENDALOR.TelteRa.Grasshopper1.UI
{
    public enum GHUI_ButtonMode
    {
        Press,
        Toggle
    }
}
