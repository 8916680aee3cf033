/*
 * Holds twenty-nine independent true/false values, each exposed as a read/write property over its
 * own private backing field. Every setter compares the incoming value with the stored one. Only
 * when they differ does it store the new value and call the inherited OnPropertyChanged, so
 * assigning the same value again raises nothing. The properties share no state and need no call
 * order, and a fresh instance reports every flag as false.
 */
using RENDALOR.UI.ViewModels;

namespace RENDALOR.UI.WPF.ViewModels.Debugging
{
	/// <summary>
	/// Adds no constructor or methods to VM_Base. Its state therefore changes only through the
	/// property setters, with every flag starting at the bool default of false.
	/// </summary>
	public class VM_ManyBooleans : VM_Base {

		/// <summary>
		/// Example: on a fresh instance, setting Boolean1 to true stores it and notifies once.
		/// Setting it to true again fails the inequality test and does nothing.
		/// </summary>
		public bool Boolean1 {
			get => boolean1;
			set {
				// This guard limits notifications to real changes. Without it, a handler that
				// assigns the same value back would re-enter this setter and notify again.
				if (boolean1 != value) {
					boolean1 = value;
					// The field is updated before this call, so a handler that reads Boolean1
					// during the notification already sees the new value.
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Follows the same guard-then-notify pattern as Boolean1. Each property reads and writes
		/// only its own field, so changing one never touches or reports another.
		/// </summary>
		public bool Boolean2 {
			get => boolean2;
			set {
				if (boolean2 != value) {
					boolean2 = value;
					OnPropertyChanged();
				}
			}
		}

		public bool Boolean3 {
			get => boolean3;
			set {
				if (boolean3 != value) {
					boolean3 = value;
					OnPropertyChanged();
				}
			}
		}

		public bool Boolean4 {
			get => boolean4;
			set {
				if (boolean4 != value) {
					boolean4 = value;
					OnPropertyChanged();
				}
			}
		}

		public bool Boolean5 {
			get => boolean5;
			set {
				if (boolean5 != value) {
					boolean5 = value;
					OnPropertyChanged();
				}
			}
		}

		public bool Boolean6 {
			get => boolean6;
			set {
				if (boolean6 != value) {
					boolean6 = value;
					OnPropertyChanged();
				}
			}
		}

		public bool Boolean7 {
			get => boolean7;
			set {
				if (boolean7 != value) {
					boolean7 = value;
					OnPropertyChanged();
				}
			}
		}

		public bool Boolean8 {
			get => boolean8;
			set {
				if (boolean8 != value) {
					boolean8 = value;
					OnPropertyChanged();
				}
			}
		}

		public bool Boolean9 {
			get => boolean9;
			set {
				if (boolean9 != value) {
					boolean9 = value;
					OnPropertyChanged();
				}
			}
		}

		public bool Boolean10 {
			get => boolean10;
			set {
				if (boolean10 != value) {
					boolean10 = value;
					OnPropertyChanged();
				}
			}
		}

		public bool Boolean11 {
			get => boolean11;
			set {
				if (boolean11 != value) {
					boolean11 = value;
					OnPropertyChanged();
				}
			}
		}

		public bool Boolean12 {
			get => boolean12;
			set {
				if (boolean12 != value) {
					boolean12 = value;
					OnPropertyChanged();
				}
			}
		}

		public bool Boolean13 {
			get => boolean13;
			set {
				if (boolean13 != value) {
					boolean13 = value;
					OnPropertyChanged();
				}
			}
		}

		public bool Boolean14 {
			get => boolean14;
			set {
				if (boolean14 != value) {
					boolean14 = value;
					OnPropertyChanged();
				}
			}
		}

		public bool Boolean15 {
			get => boolean15;
			set {
				if (boolean15 != value) {
					boolean15 = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// As with the others, setting Boolean16 to its current value, including false on a new
		/// instance, leaves the field unchanged and raises no notification.
		/// </summary>
		public bool Boolean16 {
			get => boolean16;
			set {
				if (boolean16 != value) {
					boolean16 = value;
					OnPropertyChanged();
				}
			}
		}

		public bool Boolean17 {
			get => boolean17;
			set {
				if (boolean17 != value) {
					boolean17 = value;
					OnPropertyChanged();
				}
			}
		}

		public bool Boolean18 {
			get => boolean18;
			set {
				if (boolean18 != value) {
					boolean18 = value;
					OnPropertyChanged();
				}
			}
		}

		public bool Boolean19 {
			get => boolean19;
			set {
				if (boolean19 != value) {
					boolean19 = value;
					OnPropertyChanged();
				}
			}
		}

		public bool Boolean20 {
			get => boolean20;
			set {
				if (boolean20 != value) {
					boolean20 = value;
					OnPropertyChanged();
				}
			}
		}

		public bool Boolean21 {
			get => boolean21;
			set {
				if (boolean21 != value) {
					boolean21 = value;
					OnPropertyChanged();
				}
			}
		}

		public bool Boolean22 {
			get => boolean22;
			set {
				if (boolean22 != value) {
					boolean22 = value;
					OnPropertyChanged();
				}
			}
		}

		public bool Boolean23 {
			get => boolean23;
			set {
				if (boolean23 != value) {
					boolean23 = value;
					OnPropertyChanged();
				}
			}
		}

		public bool Boolean24 {
			get => boolean24;
			set {
				if (boolean24 != value) {
					boolean24 = value;
					OnPropertyChanged();
				}
			}
		}

		public bool Boolean25 {
			get => boolean25;
			set {
				if (boolean25 != value) {
					boolean25 = value;
					OnPropertyChanged();
				}
			}
		}

		public bool Boolean26 {
			get => boolean26;
			set {
				if (boolean26 != value) {
					boolean26 = value;
					OnPropertyChanged();
				}
			}
		}

		public bool Boolean27 {
			get => boolean27;
			set {
				if (boolean27 != value) {
					boolean27 = value;
					OnPropertyChanged();
				}
			}
		}

		public bool Boolean28 {
			get => boolean28;
			set {
				if (boolean28 != value) {
					boolean28 = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Last of the flags. A new flag needs both a property with this compare, store and notify
		/// sequence and a matching backing field below.
		/// </summary>
		public bool Boolean29 {
			get => boolean29;
			set {
				if (boolean29 != value) {
					boolean29 = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Backing fields are written only by their matching setters. They are never initialized
		/// explicitly and so begin false.
		/// </summary>
		bool boolean1;
		bool boolean2;
		bool boolean3;
		bool boolean4;
		bool boolean5;
		bool boolean6;
		bool boolean7;
		bool boolean8;
		bool boolean9;
		bool boolean10;

		bool boolean11;
		bool boolean12;
		bool boolean13;
		bool boolean14;
		bool boolean15;
		bool boolean16;
		bool boolean17;
		bool boolean18;
		bool boolean19;
		bool boolean20;

		bool boolean21;
		bool boolean22;
		bool boolean23;
		bool boolean24;
		bool boolean25;
		bool boolean26;
		bool boolean27;
		bool boolean28;
		bool boolean29;
	}
}
