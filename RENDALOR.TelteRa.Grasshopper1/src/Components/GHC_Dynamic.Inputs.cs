/*
 * Reads one input of the dynamic component according to its access mode and reports whether the
 * value changed since the previous read. Item and list inputs go through cast-or-convert helpers
 * using the recommended input converters. Tree inputs are kept as goo structures. Each parameter
 * must already have a signature in Parameters.Signatures. When background running is possible, the
 * input at WorkEnablingInputIndex also sets IsWorkEnabled.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

using RENDALOR.Alerts;
using RENDALOR.Reflection;

namespace RENDALOR.TelteRa.Grasshopper1.Components {
    #region Types
    public partial class GHC_Dynamic : GHC_BackgroundWorker<object>, IGH_VariableParameterComponent, IGH_InitCodeAware {
        /// <summary>
        /// Returns true when the new value counts as changed; the value read is handed back through
        /// data even when false is returned.
        /// </summary>
        protected override Boolean ReadAndCompareInput(IGH_DataAccess io, IGH_Param parameter, Int32 index, Object prior, out Object data) {
            data = null;

            ParameterSignature signature;
            // A parameter without a registered signature cannot be converted, so this fails before
            // any data is read.
            if (!Parameters.Signatures.TryGetValue(parameter, out signature))
                throw new ArgumentInvalidAlert("Input parameter processing failed.", "parameter");

            try {
                Object item;
                List<Object> list;
                switch (parameter.Access) {
                    case GH_ParamAccess.item:
                        this.GetItem(io, index, null, out item);
                        data = CastOrConvertItem(item, signature, parameter, index, true, _recommendedInputConverters);
                        break;
                    case GH_ParamAccess.list:
                        list = null;
                        this.GetList(io, index, list, out list);
                        data = CastOrConvertList(list, signature, index, true, _recommendedInputConverters);
                        break;
                    case GH_ParamAccess.tree:
                        GH_Structure<IGH_Goo> tree;
                        this.GetTree(io, index, new GH_Structure<IGH_Goo>(), out tree);
                        data = tree;
                        break;
                }
            }
            catch (Exception error) {
                // Any read or conversion failure becomes an error alert that carries the original
                // message.
                throw new ArgumentInvalidAlert(RENDALOR.Resources.AlertTopics.System, AlertLevel.Error, "Invalid component inputs.", error.Message);
            }

            // Without background running, every read reports a change and no comparison is made.
            if (!CanRunInBackground)
                return true;

            if (index == WorkEnablingInputIndex)
            {
                Boolean workEnabled;
                // Reread as a Boolean defaulting to false, replacing the converted value so the
                // comparison below sees a plain bool.
                this.GetItem(io, index, false, out workEnabled);
                data = workEnabled;
                IsWorkEnabled = workEnabled;
            }

            bool keepResult = false;
            switch (parameter.Access) {
                case GH_ParamAccess.item:
                    // The dynamic casts let Equals use the runtime types; two nulls compare equal,
                    // giving false.
                    keepResult = (bool)!Equals((dynamic)prior, (dynamic)data);
                    break;
                case GH_ParamAccess.list:
                    var priorList = prior as IList;
                    var dataList = data as IList;
                    // Content comparison needs both sides as lists; when either is not, such as a
                    // null prior, plain equality decides.
                    if (priorList != null && dataList != null)
                        keepResult = !RENDALOR.Helpers.CollectionHelpers.ContentEquals(priorList, dataList);
                    else
                        keepResult = (bool)!Equals((dynamic)prior, (dynamic)data);
                    break;
                case GH_ParamAccess.tree:
                    var priorGoo = prior as IEnumerable<IGH_Goo>;
                    var dataGoo = data as IEnumerable<IGH_Goo>;
                    // Trees compare item by item in order when both sides enumerate goo.
                    if (priorGoo != null && dataGoo != null)
                        keepResult = !priorGoo.SequenceEqual(dataGoo);
                    else
                        keepResult = (bool)!Equals((dynamic)prior, (dynamic)data);
                    break;
            }

            return keepResult;
        }
    }
    #endregion
}
