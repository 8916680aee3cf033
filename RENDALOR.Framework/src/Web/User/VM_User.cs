/*
 * An editable user profile exchanged with the server; User.Update copies from it when the ids
 * match. Its id is parsed from a string by GuidConverter. The address is exposed to interface
 * callers through an explicit IAddress property that keeps the concrete Address type.
 */
using RENDALOR.Web;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RENDALOR.Web.User
{
    [DataContract]
    public class VM_User : IVM_User
    {
        #region Constructor

        public VM_User()
        {

        }

        #endregion

        [DataMember(Name = "id"), JsonConverter(typeof(GuidConverter))]
        public Guid Id { get; set; }


        [DataMember(Name = "firstName")]
        public string FirstName { get; set; }

        [DataMember(Name = "lastName")]
        public string LastName { get; set; }

        [DataMember(Name = "Organizations")]
        public List<Membership> Organizations { get; set; }

        [DataMember(Name = "academic")]
        public bool Academic { get; set; }


        [DataMember(Name = "address")]
        public Address Address { get; set; }

        /// <summary>
        /// The interface setter accepts only the concrete Address type. Any other IAddress, or
        /// null, is ignored and the current address is kept.
        /// </summary>
        IAddress IVM_User.Address
        {
            get => Address;
            set
            {
                Address address = value as Address;
                if (address != null)
                    Address = address;
            }
        }

        [DataMember(Name = "tagLine")]
        public string TagLine { get; set; }

        [DataMember(Name = "website")]
        public string Website { get; set; }
    }
}
