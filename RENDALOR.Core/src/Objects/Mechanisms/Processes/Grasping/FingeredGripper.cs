using RENDALOR.Motion.Settings;
using RENDALOR.Objects.Parts;
using System.Collections.Generic;
using System.Linq;

namespace RENDALOR.Objects.Mechanisms.Processes.Grasping
{
    /// <summary>
    /// A <see cref="Gripper"/> which has fingers
    /// </summary>
    public abstract class FingeredGripper : Gripper
    {
        private List<Mechanism> mFingers = new List<Mechanism>();
        private bool mHasSingleMotor, mAreFingersSynchronous;
        
        /// <summary>
        /// Creates a new <see cref="FingeredGripper"/> with the specified arguments
        /// </summary>
        protected FingeredGripper(Identifier identity, RENDALOR.Spatial.MatrixFrame tcp, IEnumerable<IObjectGraphEntity> body, bool hasSingleMotor = false, bool areFingersSynchronous = true, params IEnumerable<IObjectGraphEntity>[] fingers) : base(identity, tcp, body.ToArray())
        {
            // A null or empty fingers argument gives a gripper with no fingers, whose target lists
            // are then empty.
            if (fingers != null && fingers.Length > 0)
            {
                var enumerators = fingers;
                for (int i = 0; i < enumerators.Length; i++)
                {
                    var enumerator = enumerators[i];
                    // Fingers are added before the motor and synchronization flags are set, so
                    // AddFinger must not rely on those flags.
                    AddFinger(enumerator);
                }
            }

            mHasSingleMotor = hasSingleMotor;
            mAreFingersSynchronous = areFingersSynchronous;
        }

        /// <summary>
        /// Gets the list of fingers of this <see cref="FingeredGripper"/>
        /// </summary>
        protected List<Mechanism> Fingers { get => mFingers; set { if (!object.Equals(mFingers, value)) { mFingers = value; OnPropertyChanged("Fingers"); } } }

        /// <summary>
        /// Flag if the fingers of this <see cref="FingeredGripper"/> are driven by single motor
        /// </summary>
        protected bool HasSingleMotor { get => mHasSingleMotor; set { if (mHasSingleMotor != value) { mHasSingleMotor = value; OnPropertyChanged("HasSingleMotor"); } } }

        /// <summary>
        /// Flag if the fingers of this <see cref="FingeredGripper"/> move synchronously
        /// </summary>
        protected bool AreFingersSynchronous { get => mAreFingersSynchronous; set { if (mAreFingersSynchronous != value) { mAreFingersSynchronous = value; OnPropertyChanged("AreFingersSynchronous"); } } }

        /// <summary>
        /// Adds a fingers to this <see cref="FingeredGripper"/> made of the specified list of object graph entities
        /// </summary>
        protected void AddFinger(IEnumerable<IObjectGraphEntity> components)
        {
            // The name comes from the count before this finger is added, so fingers are numbered
            // from zero in the order added, e.g. the third finger is "Finger #2"; replacing the
            // Fingers list resets the numbering.
            var mechanism = new Mechanism(new Identifier($"Finger #{Fingers.Count}"), components.ToArray());
            Connection connection;
            // The finger is attached as a sub-mechanism with no connection target before it is
            // recorded, so a failure here leaves Fingers unchanged.
            AddSubMechanism(mechanism, null, out connection);
            Fingers.Add(mechanism);
        }

        /// <summary>
        /// Gets a list of grasping targets
        /// </summary>
        /// <param name="part">참조 <see cref="Part"/></param>
        /// <returns>지정된 <paramref name="part"/>에 대해 지정된 <see cref="Gripper"/>의 그레이싱 대상 목록</returns>
        protected virtual List<Target> GetGraspingTargets(Part part)
        {
            Motion.JointPositions graspingPositions;
            // The result holds one target per finger, in the same order as Fingers.
            var result = new List<Target>(Fingers.Count);
            foreach (var finger in Fingers)
            {
                // A fresh set of positions is built per finger so each target holds only that
                // finger's own joints.
                graspingPositions = new Motion.JointPositions(finger.Joints);
                // Grasping drives every joint of the finger to its minimum; the part argument does
                // not change the result.
                graspingPositions.SetToMin();
                result.Add(new Target(new Spatial.CompositeFrame(graspingPositions)));
            }

            return result;
        }

        /// <summary>
        /// Gets a list of release targets
        /// </summary>
        /// <param name="part">참조 <see cref="Part"/></param>
        /// <returns>지정된 <paramref name="part"/>에 대해 지정된 <see cref="Gripper"/>의 릴리스 대상 목록</returns>
        protected virtual List<Target> GetReleaseTargets(Part part)
        {
            Motion.JointPositions releasingPositions;
            var result = new List<Target>(Fingers.Count);
            foreach (var finger in Fingers)
            {
                releasingPositions = new Motion.JointPositions(finger.Joints);
                // Release drives every joint to its maximum, the opposite end from grasping; the
                // part is not used.
                releasingPositions.SetToMax();
                result.Add(new Target(new Spatial.CompositeFrame(releasingPositions)));
            }

            return result;
        }
    }
}
