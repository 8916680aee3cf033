/*
 * Extends ISectionGeometry with two Trim overloads that return a shortened section and report the
 * cut parameters through out arguments, either for both ends or for one end.
 */
namespace RENDALOR.Motion.Discretization
{
    #region Imports

    using RENDALOR.Motion.Settings;

    #endregion

    public interface IPrimitiveSectionGeometry : ISectionGeometry 
    {

        IPrimitiveSectionGeometry Trim(BlendSettings startBlend, BlendSettings endBlend, 
            out double previousExitParameter, out double entryParameter);

        IPrimitiveSectionGeometry Trim(BlendSettings settings, bool atEnd, out double parameter);
    }
}
