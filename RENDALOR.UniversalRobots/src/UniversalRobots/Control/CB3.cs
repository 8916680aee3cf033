using System.Collections.Generic;
using RENDALOR.Communications;
using RENDALOR.Control;

namespace RENDALOR.UniversalRobots.Control
{
    /// <summary>
    /// A UR CB3 controller.
    /// </summary>
    public class CB3 : URController
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CB3"/> class.
        /// </summary>
        /// <param name="identity">A <see cref="Identifier"/>.</param>
        /// <param name="protocols">An <see cref="IEnumerable{T}"/> of <see cref="Protocol"/>.</param>
        public CB3(Identifier identity = null, IEnumerable<Protocol> protocols = null) : base(identity ?? new Identifier("CB3"), protocols)
        { }

        /// <summary>
        /// Initialises the class from cloning.
        /// </summary>
        /// <param name="clonee">The original object to be cloned.</param>
        protected CB3(CB3 clonee) : base(clonee)
        { }

        /// <inheritdoc/>
        public override Controller Clone() => new CB3(this);
    }
}
