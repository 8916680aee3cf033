/*
 * Hidden Grasshopper component that keeps a string-keyed dictionary, sends it to its single output
 * on each solve, and saves it with the document as compressed JSON bytes. Write stores the
 * dictionary under a fixed key and Read restores it; failures are caught so that loading and
 * saving the rest of the component go on.
 */
using GH_IO.Serialization;
using Grasshopper.Kernel;
using RENDALOR.TelteRa.Grasshopper1.UI;
using RENDALOR.Alerts;
using RENDALOR.Helpers;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Rhino;

namespace RENDALOR.TelteRa.Grasshopper1.Components
{
    public class GHC_Metadata : GHC_Base
    {
        public GHC_Metadata() : this("Metadata", "Metadata", "Hidden metada.")
        {

        }

        /// <summary>
        /// The static Id is returned here, so saved documents keep resolving to this component type
        /// only while that value stays unchanged.
        /// </summary>
        public override Guid ComponentGuid { get; } = Id;

        public override GH_Exposure Exposure { get; } = GH_Exposure.hidden;

        public Dictionary<string, object> Data { get; set; } = new Dictionary<string, object>();

        public GHC_Metadata(string name, string nickname, string description) : base(new GH_InstanceDescription(name, nickname, description, string.Empty, string.Empty), GH_Exposure.hidden, null)
        {

        }

        public override TimeSpan ProcessorTime => TimeSpan.Zero;

        public override void CreateAttributes()
        {
            Attributes = new GHCA_Metadata(this);
        }

        protected override void RegisterInputs(GH_InputParamManager inputs)
        {

        }

        protected override void RegisterOutputs(GH_OutputParamManager outputs)
        {
            outputs.AddGenericParameter("Data", "Data", "Stored metadata", GH_ParamAccess.item);
        }

        /// <summary>
        /// No inputs are read; the Data dictionary itself is set on output 0.
        /// </summary>
        protected override void Work(IGH_DataAccess io, out List<IAlertEmitter>? alerts)
        {
            alerts = null;
            io.SetData(0, Data);
        }

        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            // The base state is written first, and its result is returned even if writing the
            // metadata throws.
            var success = base.Write(writer);

            try
            {
                writer.SetByteArray(SerializedMetadataKey,
                    SerializationHelpers.SerializeJsonAndCompress(Data));
            }
            catch (Exception)
            { //ignored 
            }

            return success;
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            var success = base.Read(reader);

            try
            {
                // If reading this key throws, the exception is swallowed and Data keeps its
                // current value.
                var meta = reader.GetByteArray(SerializedMetadataKey);

                if (meta != null)
                {
                    try
                    {
                        // On a deserialization failure Data is left as it was and only a message
                        // goes to the Rhino command line.
                        Data = SerializationHelpers.DeserializeCompressedJson<Dictionary<string, object>>(meta);
                    }
                    catch (Exception ex)
                    {
                        RhinoApp.WriteLine("Metadata deserialization failed: " + ex.Message);
                    }
                }
            }
            catch (Exception)
            { //ignored   
            }

            return success;
        }

        /// <summary>
        /// Write and Read both use this key, so changing it makes earlier saved metadata
        /// unreadable.
        /// </summary>
        private const string SerializedMetadataKey = "metadata";

        // Unique GUID for this component
        public static readonly Guid Id = new("{BDF654AA-32CE-4F2B-8498-848A8F4AB1D6}");
    }
}
