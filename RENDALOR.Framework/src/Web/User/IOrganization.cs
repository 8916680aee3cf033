/*
 * An organization record: Guid id, name, academic flag and website.
 */
using System;

namespace RENDALOR.Web.User
{
    public interface IOrganization
    {
        Guid Id { get; set; }
        string Name { get; set; }
        bool Academic { get; set; }
        string Website { get; set; }
    }
}
