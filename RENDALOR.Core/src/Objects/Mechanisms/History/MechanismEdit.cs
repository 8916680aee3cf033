/*
 * Records undoable edits to a mechanism: setting its active end point, and adding or removing a
 * sub-mechanism. Each edit keeps the mechanism and the values needed to reverse the change. Undo
 * applies the opposite call on that mechanism and does nothing when the mechanism is null.
 * ToString builds a readable label from the mechanism's identity and the other object's identity.
 */
using RENDALOR.Graphs;
using RENDALOR.History;
using RENDALOR.Serialization;

namespace RENDALOR.Objects.Mechanisms.History
{
	public class ActiveEndPointChange : MechanismEdit
	{
		public ActiveEndPointChange(Mechanism mechanism, Connection endPoint)
			: base(mechanism)
		{
			EndPoint = endPoint;
		}

		public Connection EndPoint { get; }

		public override string ToString()
		{
			return string.Format("{0} edit: active endpoint changed to {1}", Mechanism.Identity, EndPoint.Identity);
		}

		public override void Undo()
		{
			// Restores the end point captured at construction, with permanent persistence.
			Mechanism?.SetActiveEndPoint(EndPoint, Persistence.Permanent);
		}
	}

	public abstract class MechanismEdit : Edit
	{
		protected MechanismEdit(Mechanism mechanism)
		{
			Mechanism = mechanism;
		}

		public Mechanism Mechanism { get; }

		public override string ToString()
		{
			return string.Format("{0} edit", Mechanism.Identity);
		}
	}

	public class SubMechanismAddition : MechanismEdit
	{
		public SubMechanismAddition(Mechanism mechanism, Mechanism subMechanism, Persistence persistence)
			: base(mechanism)
		{
			SubMechanism = subMechanism;
			Persistence = persistence;
		}

		public Mechanism SubMechanism { get; }

		public Persistence Persistence { get; }

		public override string ToString()
		{
			return string.Format("{0} edit: submechanism added ({1}) {2}", Mechanism.Identity, Persistence, SubMechanism.Identity);
		}

		public override void Undo()
		{
			// Removal reverses the addition with the same persistence, except that Simulated
			// becomes Removable.
			Mechanism?.RemoveSubMechanism(SubMechanism, Persistence == Persistence.Simulated ? Persistence.Removable : Persistence);
		}
	}

	public class SubMechanismRemoval : MechanismEdit
	{
		public SubMechanismRemoval(Mechanism mechanism, Mechanism subMechanism, Connection connection, bool activeEndEffector, Persistence persistence)
			: base(mechanism)
		{
			SubMechanism = subMechanism;
			Connection = connection;
			ActiveEndEffector = activeEndEffector;
			Persistence = persistence;
		}

		public Mechanism SubMechanism { get; }

		public Connection Connection { get; }

		public bool ActiveEndEffector { get; }

		public Persistence Persistence { get; }

		public override string ToString()
		{
			return string.Format("{0} edit: submechanism removed ({1}) {2}", Mechanism.Identity, Persistence, SubMechanism.Identity);
		}

		public override void Undo()
		{
			// The sub-mechanism is re-attached at its recorded connection, with Simulated mapped
			// to Removable as in SubMechanismAddition.Undo; the out result is discarded.
			Mechanism?.AddSubMechanism(SubMechanism, Connection, out _,
				Persistence == Persistence.Simulated ? Persistence.Removable : Persistence);

			// The sub-mechanism is made the end effector again only if it was the active one when
			// it was removed, and then always with Simulated persistence.
			if (ActiveEndEffector)
			{
				Mechanism?.SetEndEffector(SubMechanism, Persistence.Simulated, true);
			}
		}
	}
}
