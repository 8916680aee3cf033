/*
 * Concrete mapper with a parameterless constructor that adds nothing to VisualMapperBase.
 */
#region Using Directives

using System.Collections.Concurrent;

#endregion

namespace RENDALOR.UI.Display
{
    public class VisualMapper : VisualMapperBase
    {
        #region Constructors

        public VisualMapper() : base() { }

        #endregion
    }
}
