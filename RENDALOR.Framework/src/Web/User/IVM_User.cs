/*
 * Editable user profile fields: the Guid Id is read-only, while names, address, tagline, website
 * and academic flag are settable.
 */
using System;

namespace RENDALOR.Web.User
{
    public interface IVM_User
    {
        Guid Id { get; }
        string FirstName { get; set; }
        string LastName { get; set; }
        bool Academic { get; set; }
        IAddress Address { get; set; }
        string TagLine { get; set; }
        string Website { get; set; }
    }
}
