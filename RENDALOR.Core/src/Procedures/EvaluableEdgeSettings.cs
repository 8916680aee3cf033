/*
 * Holds an optional evaluable expression and a repeat flag for an edge, with change notifications,
 * a validity rule, cloning and value equality. Each setter raises notifications only when the
 * value really changes, and also raises IsValid because validity depends on both fields. Evaluate
 * runs the stored expression. Equality compares Identity, the expression and Repeat.
 */
using System;
using RENDALOR.Logic;
using Newtonsoft.Json;

namespace RENDALOR.Procedures {
	[System.Runtime.Serialization.DataContract]
	public class EvaluableEdgeSettings : SettingsBase, IEquatable<EvaluableEdgeSettings> {
		IEvaluable evaluableexpression;
		bool repeat;


		[JsonConstructor]
		public EvaluableEdgeSettings(IEvaluable evaluableExpression, bool repeat = false) {
			this.evaluableexpression = evaluableExpression;
			this.repeat = repeat;
		}
		protected EvaluableEdgeSettings(EvaluableEdgeSettings clonee) : base(clonee, false)	{
			this.evaluableexpression = clonee.EvaluableExpression;
			this.repeat = clonee.Repeat;
		}

		[System.Runtime.Serialization.DataMember]
		public IEvaluable EvaluableExpression {
			get => this.evaluableexpression;
			set {
				// Static Equals is used so a null old or new expression is compared without
				// throwing.
				if(!Equals(this.evaluableexpression, value)) {
					this.evaluableexpression = value;

					this.OnPropertyChanged(nameof(IsValid));
					this.OnPropertyChanged(nameof(EvaluableExpression));
				}
			}
		}

		[System.Runtime.Serialization.DataMember]
		public bool Repeat {
			get => this.repeat;
			set {
				if (this.repeat != value) {
					this.repeat = value;

					this.OnPropertyChanged(nameof(Repeat));
					this.OnPropertyChanged(nameof(IsValid));
				}
			}
		}

		/// <summary>
		/// With no expression the settings are valid only when Repeat is true, e.g. a null
		/// expression with Repeat false gives false.
		/// </summary>
		public override bool IsValid {
			get {
				if(this.EvaluableExpression == null) {
					return this.Repeat;
				}

				return true;
			}
		}

		public override SettingsBase Clone()	{
			return new EvaluableEdgeSettings(this);
		}

		internal bool Evaluate() {
			// A missing expression yields false rather than throwing.
			return this.EvaluableExpression?.Evaluate() ?? false;
		}

		#region Comparison

		public override bool Equals(object other) {
			return this.Equals(other as EvaluableEdgeSettings);
		}

		public bool Equals(EvaluableEdgeSettings other) {
			// Checks run in order (null, same reference, Identity, expression, Repeat), and the
			// first mismatch decides.
			if ((object)other == null)
				return false;

			else if (ReferenceEquals(this, other))
				return true;

			else if (!this.Identity.Equals(other.Identity))
				return false;

			else if (!Equals(this.EvaluableExpression, other.EvaluableExpression))
				return false;

			else
				return this.Repeat == other.Repeat;
		}

		public override int GetHashCode() {
			var hashCode = base.GetHashCode() * 397 ^ (this.EvaluableExpression != null ? this.EvaluableExpression.GetHashCode() : 0);
			return hashCode * 397 ^ this.Repeat.GetHashCode();
		}

		public static bool operator ==(EvaluableEdgeSettings left, EvaluableEdgeSettings right) {
			// Static object.Equals returns true for two nulls and false for one null before
			// calling the instance Equals.
			return Equals(left, right);
		}

		public static bool operator !=(EvaluableEdgeSettings left, EvaluableEdgeSettings right) {
			return !Equals(left, right);
		}

		#endregion
	}
}
