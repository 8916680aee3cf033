#region Using Directives

using RENDALOR.Interoperability;
using RENDALOR.IO;
using RENDALOR.UI.Display.DisplayTypes;
using Primitives;
using Primitives.Collision;
using Primitives.Informative;
using Primitives.Numeric;
using Primitives.Representational;
using System.Collections.Concurrent;

#endregion

namespace RENDALOR.UI.Display
{
    public class VisualMapper : VisualMapperBase
    {
        #region Constructors

        /// <summary>
        /// Adds no members of its own; all mapping behaviour comes from VisualMapperBase through
        /// the parameterless base constructor.
        /// </summary>
        public VisualMapper() : base() { }

        #endregion
    }
}
