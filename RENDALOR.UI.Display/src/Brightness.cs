/*
 * Lists five brightness levels, ordered from the brightest to the darkest.
 */
namespace RENDALOR.UI.Display {
    public enum Brightness {
        SuperBright,
        Bright,
        Regular,
        Dark,
        SuperDark
    }
}
