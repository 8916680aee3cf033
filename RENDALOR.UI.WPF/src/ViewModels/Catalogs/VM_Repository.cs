/*
 * View model for one preset repository entry, holding its display alias, location, API key,
 * enabled flag and one include flag per catalog kind. Each setter raises a property-change
 * notification only when the value really changes. Whether an entry counts as a user repository is
 * asked of the runtime client's Catalogs for the current URI, and that answer gates the toggle
 * command. Two entries are equal when their URIs match.
 */
using RENDALOR.UI.ViewModels;
using Prism.Commands;
using System;
using System.Windows.Input;
using RENDALOR.Runtime;

namespace RENDALOR.UI.WPF.ViewModels.Catalogs
{
    /// <summary>
    /// Entries compare equal by URI alone, so two entries with different aliases or keys but the
    /// same location are treated as the same repository.
    /// </summary>
    public class VM_Repository : VM_Base, IEquatable<VM_Repository>
    {
        #region [  STATIC  ]
        #region [  CUNSTRUCTORS  ]

        public VM_Repository(string alias, string uri, string apiKey)
        {
            // Null and empty alias are handled alike and both get the default display name.
            if(string.IsNullOrEmpty(alias))
            {
                alias = "My RENDALOR Presets";
            }
            if (string.IsNullOrEmpty(uri))
            {
                // A null or empty location falls back to a Presets folder under the user's
                // Documents folder, for example Documents\RENDALOR Robotics Framework\Presets.
                uri = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "RENDALOR Robotics Framework", "Presets") ?? "";
            }

            // Fields are set directly rather than through the setters, so no change notifications
            // are raised while the object is being built.
            this._alias = alias;
            this._uri = uri;
            this._apiKey = apiKey;

            // No can-execute check is supplied, so the command always stays executable; for a
            // default repository it runs but leaves IsEnabled unchanged.
            this.ToggleEnabledCommand = new DelegateCommand(() =>
            {
                if (this.IsUserRepository)
                {
                    this.IsEnabled = !this.IsEnabled;
                }
            });
        }

        #endregion
        #endregion
        #region [  NON-STATIC  ]
        #region [  API  ]

        private string _alias;

        public string Alias
        {
            get => this._alias;
            set
            {
                // string.Equals compares ordinally and case-sensitively, so assigning "a" over "A"
                // counts as a change, while assigning the same text is silent.
                if (!string.Equals(this._alias, value))
                {
                    this._alias = value;
                    this.OnPropertyChanged(nameof(this.Alias));
                }
            }
        }

        private string _uri;

        public string URI
        {
            get => this._uri;
            set
            {
                if (!string.Equals(this._uri, value))
                {
                    this._uri = value;
                    this.OnPropertyChanged(nameof(this.URI));
                    // IsUserRepository is derived from URI, so bindings to it are told to re-read;
                    // without this they would keep the answer for the old location.
                    this.OnPropertyChanged(nameof(this.IsUserRepository));
                }
            }
        }

        private string _apiKey;

        public string APIKey
        {
            get => this._apiKey;
            set
            {
                if (!string.Equals(this._apiKey, value))
                {
                    this._apiKey = value;
                    this.OnPropertyChanged(nameof(this.APIKey));
                }
            }
        }

        /// <summary>
        /// This and every per-kind flag below start true, so a new entry is enabled and included
        /// for all catalog kinds until changed.
        /// </summary>
        private bool _isEnabled = true;

        public bool IsEnabled
        {
            get => this._isEnabled;
            set
            {
                if (this._isEnabled != value)
                {
                    this._isEnabled = value;
                    this.OnPropertyChanged(nameof(this.IsEnabled));
                }
            }
        }

        private bool _isCellRepository = true;

        public bool IsCellRepository
        {
            get => this._isCellRepository;
            set
            {
                if (this._isCellRepository != value)
                {
                    this._isCellRepository = value;
                    this.OnPropertyChanged(nameof(this.IsCellRepository));
                }
            }
        }

        private bool _isControllerRepository = true;

        public bool IsControllerRepository
        {
            get => this._isControllerRepository;
            set
            {
                if (this._isControllerRepository != value)
                {
                    this._isControllerRepository = value;
                    this.OnPropertyChanged(nameof(this.IsControllerRepository));
                }
            }
        }

        private bool _isMechanismRepository = true;

        public bool IsMechanismRepository
        {
            get => this._isMechanismRepository;
            set
            {
                if (this._isMechanismRepository != value)
                {
                    this._isMechanismRepository = value;
                    this.OnPropertyChanged(nameof(this.IsMechanismRepository));
                }
            }
        }

        private bool _isPartRepository = true;

        public bool IsPartRepository
        {
            get => this._isPartRepository;
            set
            {
                if (this._isPartRepository != value)
                {
                    this._isPartRepository = value;
                    this.OnPropertyChanged(nameof(this.IsPartRepository));
                }
            }
        }

        private bool _isProcedureRepository = true;

        public bool IsProcedureRepository
        {
            get => this._isProcedureRepository;
            set
            {
                if (this._isProcedureRepository != value)
                {
                    this._isProcedureRepository = value;
                    this.OnPropertyChanged(nameof(this.IsProcedureRepository));
                }
            }
        }

        private bool _isSensorRepository = true;

        public bool IsSensorRepository
        {
            get => this._isSensorRepository;
            set
            {
                if (this._isSensorRepository != value)
                {
                    this._isSensorRepository = value;
                    this.OnPropertyChanged(nameof(this.IsSensorRepository));
                }
            }
        }

        /// <summary>
        /// Recomputed on every read by calling into the runtime client, with no caching; an entry
        /// whose URI is null or empty counts as a user repository.
        /// </summary>
        public bool IsUserRepository => !this.IsDefaultRepository();

        public ICommand ToggleEnabledCommand { get; }

        /// <summary>
        /// Returns false without asking the runtime when the URI is null or empty.
        /// </summary>
        private bool IsDefaultRepository()
        {
            if (!string.IsNullOrEmpty(this.URI))
            {
                // The decision rests entirely with the runtime client's Catalogs instance for this
                // exact URI string.
                return RENDALOR.Runtime.Client.Instance.Catalogs.IsDefaultRepository(this.URI);
            }
            return false;
        }

        #endregion
        #endregion
        #region [  OVERRIDES / INTERFACE IMPLEMENTATIONS  ]

        /// <summary>
        /// A null argument or an object of another type becomes null through the as cast and so
        /// compares unequal.
        /// </summary>
        public override bool Equals(object other) => this.Equals(other as VM_Repository);

        public bool Equals(VM_Repository other)
        {
            if (other is null)
            {
                return false;
            }

            if (object.ReferenceEquals(other, this))
            {
                return true;
            }

            // Two entries whose URIs are both null are equal here; otherwise the strings must
            // match exactly, so "C:\Presets" and "c:\presets" are different repositories.
            return object.Equals(this.URI, other.URI);
        }

        #endregion
    }
}
