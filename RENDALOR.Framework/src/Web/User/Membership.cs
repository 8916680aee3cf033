/*
 * Ties one user to one organization, with confirmed and admin flags serialized under capitalised
 * keys. Publish returns the same instance, not a copy.
 */
using RENDALOR.Web;
using RENDALOR.Web.User;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace RENDALOR.Web.User
{
    [DataContract]
    public class Membership : IMembership<User, Organization, Membership, License, LicenseActivation, Product, Address>
    {
        [DataMember(Name = "User")]
        public User User { get; set; }

        [DataMember(Name = "Organization")]
        public Organization Organization { get; set; }


        [DataMember(Name = "Confirmed")]
        public bool Confirmed { get; set; }

        [DataMember(Name = "Admin")]
        public bool Admin { get; set; }

        public Membership Publish()
        {
            return this;
        }
    }
}
