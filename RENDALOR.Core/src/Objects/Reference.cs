using System;
using JetBrains.Annotations;
using System.Collections.Generic;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Collections;
using RENDALOR.Runtime;
using RENDALOR.Spatial;
using Newtonsoft.Json;
using System.Runtime.Serialization;
#if CLIENT
#endif

namespace RENDALOR.Objects
{
    [DataContract]
    public class Reference : ObjectGraphVertexBase
    {
        
        #region Private Fields

        private QuaternionFrame _neutralQLocationInWorld;
        private QuaternionFrame _realQLocationInWorld;

        #endregion

        #region Parent Change Event

        public event EventHandler<VertexParentsChangedArguments> ParentChanged;

        public virtual void NotifyParentChanged(List<Reference> oldParents, List<Reference> newParents)
        {
            this.ParentChanged?.Invoke(this, new VertexParentsChangedArguments(oldParents, newParents));
        }
        #endregion

        #region Constructors

        [JsonConstructor]
        public Reference([CanBeNull] Identifier identity = null) : base(identity)
        {
        }

        public Reference([NotNull] string alias) : this(new Identifier(alias))
        {
        }

        protected Reference([NotNull] Reference clonee) : base(clonee)
        {
        }

        #endregion

        #region Static Constructors

        [Function("{C9C82914-5825-4641-818D-7482180547E3}", "Create Reference", "Reference")]
        [FunctionSuite("{D1D6B5C7-EEA8-4D63-B61A-6197CD7ED010}", "Create Reference", "Reference",
            "Creates a reference coordinate system.", 1, "Reference")]
        [FunctionSubcategory("fd2dfc1b-5fc9-467f-9ec2-982ccb6d55a3")]
        [FunctionCategory("21f4935c-521f-4deb-8f6b-f9580e897a03")]
        public static void Create([Hidden] [Cached] ref Reference instance,
             [Default("Custom Reference")] string alias,
             [Default(null)] MatrixFrame frame,
            [Rendered] out Reference reference)
        {
            Create(ref instance, alias, frame, null, true, out reference);
        }


        [FunctionSuite("{D1D6B5C7-EEA8-4D63-B61A-6197CD7ED010}")]
        [Function("{E74E9B6E-8CCE-4FFB-9365-4582646E133D}", "Create Reference", "Reference", "", 1)]
        public static void Create([Hidden] [Cached] ref Reference instance,
            [Default("Custom Reference")] string alias,
            [Default(null)] MatrixFrame frame,
            [Default(null)] Reference parent,
            [Default(true)] bool inWorld,
            [Rendered] out Reference reference)
        {

            var locationInParent = MatrixFrame.Identity;
            Connection connection = null;

            if (frame is null)
            {
                frame = MatrixFrame.Identity;

            }

            if (!(parent is null) && inWorld)
            {
                locationInParent = frame.RelativeTo(parent.LocationInWorld(true));

            }
            else
            {
                locationInParent = frame;
            }

            reference = new Reference(new Identifier(alias))
            {
#if CLIENT
                Visual = Visual.FallbackGraphicGenerator()
#endif
            };

            Session.Current.ObjectGraph.AddVertex(reference);

            connection = new Connection(parent ?? (Reference)Session.Current.ObjectGraph.Root, reference,
                locationInParent)
            { IsDefaultRootConnection = parent is null };


            Session.Current.ObjectGraph.AddEdge(connection);



            if (instance != null)
            {
                Session.Current.ObjectGraph.RemoveVertex(instance);

                Session.Current.ObjectGraph.ExpireFrom(reference);
            }


          instance = reference;


            Session.Current.ObjectGraph.ExpireFrom(reference);
        }

        public static void GetProperties(Reference reference, [Default(null)] ObjectGraph objectGraph, out List<IObjectGraphVertex> inVertices,
            out List<IObjectGraphVertex> outVertices,  out List<IObjectGraphEdge> inEdges,
             out List<IObjectGraphEdge> outEdges, out MatrixFrame neutralLocationInWorld,
            out MatrixFrame currentLocationInWorld,  out MatrixFrame locationInParent)
        {
            
            ObjectGraph.GetVertexProperties(reference, objectGraph, out inVertices,
                out outVertices, out inEdges, out outEdges, out neutralLocationInWorld, 
                out currentLocationInWorld,  out locationInParent);

        }

        #endregion




        #region Properties/Indexers

        public bool IsWorld => Equals(Session.Current?.ObjectGraph?.Root);
        #endregion
        
        
        #region Methods/Functions
        public override IObjectGraphVertex Clone()
        {
            return new Reference(this);
        }


        internal QuaternionFrame QLocationInWorld(bool neutral = false)
        {
            if (neutral)
            {
                return 
                    _neutralQLocationInWorld ??= new QuaternionFrame(LocationInWorld(neutral));
            }

            return _realQLocationInWorld ??= new QuaternionFrame(LocationInWorld(neutral));
            
        }


        public override void ExpireCache()
        {
            _neutralQLocationInWorld = null;
            _realQLocationInWorld = null;
            base.ExpireCache();
        }

        #endregion




    }


}
