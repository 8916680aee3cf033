namespace RENDALOR.Control
{
    /// <summary>
    /// WHAT: Defines a generic object that can be controlled by a controller.
    /// </summary>
    public interface IControllableObject : IIdentifiable
    {
        #region Properties

        /// <summary>
        /// WHAT: The controller owning the object.
        /// </summary>
        IController Controller { get; set; }

        #endregion //Properties
    }
}
