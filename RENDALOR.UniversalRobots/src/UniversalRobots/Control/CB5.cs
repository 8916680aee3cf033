using System.Collections.Generic;
using RENDALOR.Communications;
using RENDALOR.Control;

namespace RENDALOR.UniversalRobots.Control
{
    /// <summary>
    /// A UR CB5 controller.
    /// </summary>
    public class CB5 : URController
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CB5"/> class.
        /// </summary>
        /// <param name="identity">A <see cref="Identifier"/>.</param>
        /// <param name="protocols">An <see cref="IEnumerable{T}"/> of <see cref="Protocol"/>.</param>
        public CB5(Identifier identity = null, IEnumerable<Protocol> protocols = null) : base(identity ?? new Identifier("CB5"), protocols)
        { }

        /// <summary>
        /// Initialises the class from cloning.
        /// </summary>
        /// <param name="clonee">The original object to be cloned.</param>
        protected CB5(CB5 clonee) : base(clonee)
        { }

        /// <inheritdoc/>
        public override Controller Clone() => new CB5(this);
    }
}
