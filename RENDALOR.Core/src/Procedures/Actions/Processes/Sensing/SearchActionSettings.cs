/*
 * Motion settings for a search action that add an electric signal to watch, whether to stop when
 * it triggers, which signal state counts as a trigger, and a storage identifier. These default to
 * true, High and "Searched". Each setter raises OnPropertyChanged only when the value actually
 * changes. Clone copies everything through the protected copy constructor.
 */
using System;
using System.Runtime.Serialization;
using RENDALOR.Communications;
using RENDALOR.Motion.Settings;
using RENDALOR.Motion.Settings.Kinematics;
using RENDALOR.Procedures.Actions.Processes.Grasping;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Units.Time;
using Newtonsoft.Json;

namespace RENDALOR.Procedures.Actions.Processes.Sensing {
	public class SearchActionSettings : MotionSettings {
		private ElectricSignal _signal;
		private bool _stopOnTrigger = true;
		private TriggerState _triggerCondition = TriggerState.High;
		private string _storageIdentifier = "Searched";
		public SearchActionSettings() : base() { }

		/// <summary>
		/// Chains through the signal constructor, which hands the source to the base as its
		/// MotionSettings to copy. It then copies the other three values through their setters,
		/// raising change notices for any that differ from the defaults.
		/// </summary>
		protected SearchActionSettings(
			SearchActionSettings searchActionSettings) :
			this(searchActionSettings.Signal, searchActionSettings) {
			StopOnTrigger = searchActionSettings.StopOnTrigger;
			TriggerCondition = searchActionSettings.TriggerCondition;
			StorageIdentifier = searchActionSettings.StorageIdentifier;
		}

		public SearchActionSettings(
			ElectricSignal signal,
			MotionSettings motionSettings) :
			base(motionSettings) {
			_signal = signal;
		}

		/// <summary>
		/// Json.NET deserializes through this constructor. Stop, trigger and storage values are not
		/// parameters, so they start from the field defaults until they are set through the
		/// properties.
		/// </summary>
		[JsonConstructor]
		public SearchActionSettings(
			ElectricSignal signal,
			MotionSpace space,
			SpeedSettings speedSettings,
			AccelerationSettings accelerationSettings,
			BlendSettings blendSettings,
			s duration,
			SyncSettings sync = null,
			KinematicSettings kinematicSettings = null) : 
			base(
				space,
				speedSettings,
				accelerationSettings,
				blendSettings,
				duration,
				sync,
				kinematicSettings) {
			_signal = signal;
		}

		[DataMember]
		public ElectricSignal Signal {
			get => _signal;
			set {
				// object.Equals handles null on either side, so assigning null twice raises no
				// notice.
				if (Equals(_signal, value)) {
					return;
				}

				_signal = value;
				OnPropertyChanged(nameof(Signal));
			}
		}

		[DataMember]
		public bool StopOnTrigger {
			get => _stopOnTrigger;
			set {
				if (_stopOnTrigger == value) {
					return;
				}

				_stopOnTrigger = value;
				OnPropertyChanged(nameof(StopOnTrigger));
			}
		}

		[DataMember]
		public TriggerState TriggerCondition {
			get => _triggerCondition;
			set {
				if (_triggerCondition == value) {
					return;
				}

				_triggerCondition = value;
				OnPropertyChanged(nameof(TriggerCondition));
			}
		}

		[DataMember]
		public string StorageIdentifier {
			get => _storageIdentifier;
			set {
				// The comparison is ordinal and case-sensitive, so changing "Searched" to
				// "searched" counts as a change.
				if (string.Equals(_storageIdentifier, value)) {
					return;
				}

				_storageIdentifier = value;
				OnPropertyChanged(nameof(StorageIdentifier));
			}
		}

		public override SettingsBase Clone() => 
			new SearchActionSettings(this);
	}
}
