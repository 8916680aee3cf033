/*
 * Describes license states and kinds, plus two contracts. A license record holds a key, an
 * optional UTC expiry, an activation time, a state, a checkout duration and a product name. An
 * activation links a user and an organization to a license and exposes its key read-only. The
 * activation shares the seven type parameters with the user and membership contracts.
 */
using System;

namespace RENDALOR.Web.User
{
    #region Enums
    public enum LicenseState
    {
        /// <summary>
        /// Locked is -1, below Available at zero, so a default-initialized state reads as
        /// Available.
        /// </summary>
        Locked = -1,
        Available = 0,
        Active = 1,
        CheckedOut = 2,
    }
    /// <summary>
    /// Personal is zero, so an unset LicenseType reads as Personal.
    /// </summary>
    public enum LicenseType
    {
        Personal = 0,
        Professional = 1,
        Kickstart = 2,
        Student = 3,
        Academic = 4,
        Free = 5,
        Trial = 6,
    }
    #endregion
    #region Interfaces
    public interface ILicense
    {
        string Key { get; set; }
        DateTime? ExpiryUTC { get; set; }
        DateTime? TimeActivated { get; set; }
        LicenseState State { get; set; }
        long CheckoutDuration { get; set; }
        string NormalizedProductName { get; set; }
        DateTime? TimeDueBack { get; }
        LicenseType Type { get; set; }
    }

    public interface ILicenseActivation<TUser, TOrganization, TMembership, TLicense, TLicenseActivation, TProduct, TAddress>
        where TUser : IUser<TUser, TOrganization, TMembership, TLicense, TLicenseActivation, TProduct, TAddress>
        where TOrganization : IOrganization
        where TMembership : IMembership<TUser, TOrganization, TMembership, TLicense, TLicenseActivation, TProduct, TAddress>
        where TLicense : ILicense
        where TLicenseActivation : ILicenseActivation<TUser, TOrganization, TMembership, TLicense, TLicenseActivation, TProduct, TAddress>
        where TProduct : IProduct
        where TAddress : IAddress
    {
        TUser User { get; set; }
        TOrganization Organization { get; set; }

        TLicense License { get; set; }
        string LicenseKey { get; }
    }

    #endregion
}
