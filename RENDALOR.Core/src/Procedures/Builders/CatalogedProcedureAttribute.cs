using System;

namespace RENDALOR.Catalogs.Items.Attributes
{
    /// <summary>
    /// Marks a procedure builder as an item of the procedure catalog.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class CatalogedProcedureAttribute : CatalogedAttribute
    {
        /// <param name="id">The identifier of the catalog item.</param>
        /// <param name="name">The name of the catalog item.</param>
        /// <param name="summary">What the procedure does.</param>
        public CatalogedProcedureAttribute(string id, string name, string summary) : base(id, name)
        {
            Summary = summary;
        }

        /// <summary>
        /// What the procedure does.
        /// </summary>
        public string Summary { get; }
    }
}
