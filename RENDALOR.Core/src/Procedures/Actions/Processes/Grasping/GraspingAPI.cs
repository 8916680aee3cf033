/*
 * Exposes take, release and transfer of a part as registered procedure functions, each turning a
 * mechanism's connect or disconnect of a part into a rendered procedure. Every entry point funnels
 * into ChangeConnection, which builds the procedure, carries over the identity of the cached
 * instance passed by ref, applies an optional alias and refreshes the simulation graph. Transfer
 * composes a take on the receiving mechanism with a release on the giving one. The overloads
 * without an alias parameter pass null, so the alias is left as it is.
 */
using RENDALOR.Communications;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Objects.Parts;
using RENDALOR.Reflection.Attributes;
using System;
using System.Linq;
using RENDALOR.Motion.Settings;
using RENDALOR.Motion.Settings.Kinematics;

namespace RENDALOR.Procedures.Actions.Processes.Grasping {
	public static class GraspingAPI {
		/// <summary>
		/// These set identifiers are shared by both overload groups, which ties each alias-free
		/// function to the same set as its current counterpart.
		/// </summary>
		private const string GraspComponent           = "{DCDFD0A9-B009-4F9F-B832-FD7022655062}";
		private const string TakeSet                  = "{52ade93f-791d-4a0f-bae0-51adcd92a4aa}";
		private const string ReleaseSet               = "{22217d03-2601-4532-9ece-a615cd4a5cd4}";
		private const string TransferSet              = "{FCEAC337-A2F9-4A56-9E3A-FB356383A1D7}";

		[FunctionSuite(GraspComponent, "Take / Release / Transfer", "Take / Release / Transfer", "Take, release or transfer a part.", 1, "TakeRelease")]
		[FunctionSubcategory("b4dd48ea-963c-4724-819a-45380b10ecc3")]
		[FunctionCategory("a1d340cf-f935-4134-b483-54de01828f3a")]
		[FunctionSet(TakeSet, "Take", "Take", "Takes a part.", 0, "", null)]
		[Function("{1062B6BB-BACD-410F-9372-C0871DD901E6}", "Take", "Take", "", 0, "", false, null)]
		public static void Take(
			[Hidden, Cached(true)] ref Procedure instance,
			[Default(null)] string alias,
			Mechanism mechanism,
			Part part,
			[Default(null)] Procedure procedure,
			[Rendered] out Procedure action)
		{
			// The result is written back to the cached instance as well as returned, so the next
			// evaluation passes it in again and the rebuilt procedure keeps the same identity.
			instance = action = ChangeConnection(ref instance, alias, GraphOperation.Connect, mechanism, part, procedure);
		}

		[Function("{C9E8108C-857B-4AC1-8165-12D446724B85}", "Release", "Release", "", 0, "", false, null)]
		[FunctionSuite(GraspComponent)]
		[FunctionSet(ReleaseSet, "Release", "Release", "Releases a part.", 1, "", null)]
		public static void Release(
			[Cached(true), Hidden] ref Procedure instance,
			[Default(null)] string alias,
			Mechanism mechanism,
			Part part,
			[Default(null)] Procedure procedure,
			[Rendered] out Procedure action)
		{
			instance = action = ChangeConnection(ref instance, alias, GraphOperation.Disconnect, mechanism, part, procedure);
		}

		[FunctionSet(TransferSet, "Transfer", "Transfer", "Transfers a part from one mechanism to another.", 2, "", null)]
		[FunctionSuite(GraspComponent)]
		[Function("{C4097E49-BB96-485C-9112-779FA231AECD}", "Transfer", "Transfer", "", 0, "", false, null)]
		public static void Transfer(
			[Hidden, Cached(true)] ref Procedure releaseInstance,
			[Cached(true), Hidden] ref Procedure takeInstance,
			[Default(null)] string alias,
			Mechanism from,
			Mechanism to,
			Part part,
			[Default(null)] Procedure releaseProcedure,
			[Default(null)] Procedure takeProcedure,
			[Rendered] out Procedure release,
			[Rendered] out Procedure take)
		{
			// Take is built first on the receiving mechanism, then release on the giving one. Both
			// get the same alias, while each keeps the GUID of its own cached instance.
			Take(ref takeInstance, alias, to, part, takeProcedure, out take);
			takeInstance = take;

			Release(ref releaseInstance, alias, from, part, releaseProcedure, out release);
			// Only the first ObjectGraphAction vertex of the release procedure is flagged
			// Mirrored; the take procedure keeps its settings as built.
			release.Vertices.OfType<ObjectGraphAction>().FirstOrDefault().Settings.Mirrored = true;
			releaseInstance = release;
		}

		private static Procedure ChangeConnection(
			ref Procedure instance,
			string alias,
			GraphOperation operation,
			Mechanism     mechanism,
			Part          part,
			Procedure     procedure)
		{
			var action = mechanism.Connect(part, operation, procedure);

			if (instance is not null) {
				// A new Identifier is built from the cached alias and GUID instead of sharing the
				// instance's object, so the renaming below never alters the cached instance's
				// identity. On the first call instance is null and the identity from Connect
				// stays.
				action.Identity = new Identifier(instance.Identity.Alias, instance.Identity.GUID);
			}

			// Example: a cached alias "Grip1" with alias "Pick" gives the cached GUID under
			// "Pick"; a null or empty alias keeps "Grip1".
			if (!string.IsNullOrEmpty(alias)) {
				action.Identity.Alias = alias;
			}

			// The simulation graph is refreshed last, once the identity is final.
			action.UpdateSimulationGraph(false);

			return action;
		}

		[FunctionSet(TakeSet)]
		[Obsolete]
		[Function("{77179EAE-414D-41CF-A5F5-55E6125BC260}", "Take", "Take", "", 100, "", false, null)]
		public static void Take(
			[Hidden, Cached(true)] ref Procedure instance,
			Mechanism mechanism,
			Part part,
			[Default(null)] Procedure procedure,
			[Rendered] out Procedure action)
		{
			// Behaves like the current Take with a null alias, so the alias comes only from the
			// cached instance or from Connect.
			instance = action = ChangeConnection(ref instance, null, GraphOperation.Connect, mechanism, part, procedure);
		}

		[Obsolete]
		[Function("{4C44CC17-8C73-4561-9E42-95215DD7C203}", "Release", "Release", "", 100, "", false, null)]
		[FunctionSet(ReleaseSet)]
		public static void Release(
			[Hidden, Cached(true)] ref Procedure instance,
			Mechanism mechanism,
			Part part,
			[Default(null)] Procedure procedure,
			[Rendered] out Procedure action)
		{
			instance = action = ChangeConnection(ref instance, null, GraphOperation.Disconnect, mechanism, part, procedure);
		}

		[Function("{7B4AF88B-B211-4997-A7EA-C188F4DAAF76}", "Transfer", "Transfer", "", 100, "", false, null)]
		[Obsolete]
		[FunctionSet(TransferSet)]
		public static void Transfer(
			[Cached(true), Hidden] ref Procedure releaseInstance,
			[Cached(true), Hidden] ref Procedure takeInstance,
			Mechanism from,
			Mechanism to,
			Part part,
			[Default(null)] Procedure releaseProcedure,
			[Default(null)] Procedure takeProcedure,
			[Rendered] out Procedure release,
			[Rendered] out Procedure take)
		{
			// Follows the same order as the current Transfer: take on the receiving mechanism,
			// then release on the giving one with its first graph action mirrored.
			Take(ref takeInstance, to, part, takeProcedure, out take);
			takeInstance = take;

			Release(ref releaseInstance, from, part, releaseProcedure, out release);
			release.Vertices.OfType<ObjectGraphAction>().FirstOrDefault().Settings.Mirrored = true;
			releaseInstance = release;
		}
	}
}
