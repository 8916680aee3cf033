/*
 * A user profile with a process-wide current user, and OnUserChanged is raised whenever that user
 * is assigned. Profile fields come either from a view model, which applies only when the ids
 * match, or from another User, whose non-empty fields overwrite this one's. Licenses are not
 * stored on the user but are read from the shared Licenser instance.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using RENDALOR.Authentication;
using RENDALOR.Catalogs.Items.Attributes;
using Newtonsoft.Json;

namespace RENDALOR.Web.User
{
    [DataContract]
    public class User : IUser<User, Organization, Membership, License, LicenseActivation, Product, Address>
    {
        #region Static Service


        /// <summary>
        /// The backing field for Current. Set it only through the property so that subscribers are
        /// notified.
        /// </summary>
        static User _current;

        public static User Current
        {
            get => _current;
            // Raises the event on every assignment, including null or the same user, passing the
            // new user as sender.
            internal set
            {
                _current = value;

                OnUserChanged?.Invoke(_current, EventArgs.Empty);
            }
        }

        public static event EventHandler OnUserChanged;

        #endregion


        [JsonConverter(typeof(GuidConverter)), DataMember(Name = "userId")]
        public Guid UserId { get; set; }


        [DataMember(Name = "userName")]
        public string UserName { get; set; }

        [DataMember(Name = "firstName")]
        public string FirstName { get; set; }

        [DataMember(Name = "lastName")]
        public string LastName { get; set; }

        /// <summary>
        /// Joins the names with a space, so a missing name leaves a stray space: FirstName "Ann"
        /// with a null LastName gives "Ann ".
        /// </summary>
        public string Name => FirstName + " " + LastName;

        public List<Membership> Organizations { get; set; }


        [DataMember(Name = "academic")]
        public bool Academic { get; set; }

        public DateTime? AcademicExpiry { get; set; }

        public Address Address { get; set; }

        public string Website { get; set; }


        [DataMember(Name = "email")]
        public string Email { get; set; }


        /// <summary>
        /// The tokens are internal but still marked as data members, so serializers that honour
        /// DataMember include them under these keys.
        /// </summary>
        [DataMember(Name = "access_token")]
        internal string access_token { get; set; }


        [DataMember(Name = "refresh_token")]
        internal string refresh_token { get; set; }

        public List<Badge> Badges { get; set; }

        /// <summary>
        /// The getter returns the shared licenser's list, and assignment throws, so licenses are
        /// changed through the licenser.
        /// </summary>
        public List<License> Licenses { get => Licenser.Instance.Licenses; set => throw new NotSupportedException("Licenses cannot be assigned to directly."); }


        /// <summary>
        /// Only a non-empty UserName is required; the id and the tokens are not checked.
        /// </summary>
        public bool IsValid => !String.IsNullOrEmpty(UserName);

        #region Constructor

        public User() { }

        public User Publish()
        {
            return this;
        }

        #endregion

        #region General Methods

        /// <summary>
        /// Returns false without changing anything when the model belongs to another user.
        /// Otherwise it copies the names, address, website and academic flag, overwriting them even
        /// with null values.
        /// </summary>
        public bool Update(VM_User model)
        {
            if (UserId != model.Id)
                return false;
            FirstName = model.FirstName;
            LastName = model.LastName;
            this.Address = model.Address;
            Website = model.Website;
            Academic = model.Academic;

            return true;
        }

        /// <summary>
        /// Merges a partial user: a Guid.Empty id and null or empty strings are skipped, so
        /// existing values survive. Organizations, address and flags are not copied, and only a
        /// null argument returns false.
        /// </summary>
        public bool Update(User user)
        {
            if (user == null)
                return false;

            if (user.UserId != Guid.Empty)
                UserId = user.UserId;
            if (!String.IsNullOrEmpty(user.UserName))
                UserName = user.UserName;
            if (!String.IsNullOrEmpty(user.FirstName))
                FirstName = user.FirstName;
            if (!String.IsNullOrEmpty(user.LastName))
                LastName = user.LastName;
            if (!String.IsNullOrEmpty(user.Email))
                Email = user.Email;
            if (!String.IsNullOrEmpty(user.access_token))
                access_token = user.access_token;
            if (!String.IsNullOrEmpty(user.refresh_token))
                refresh_token = user.refresh_token;
            return true;
        }

        #endregion

        #region Licenses

        public LicenseType LicenseType { get; set; } = LicenseType.Professional;

        public DateTime? LicenseTypeExpiry { get; set; }

        #endregion
    }
}
