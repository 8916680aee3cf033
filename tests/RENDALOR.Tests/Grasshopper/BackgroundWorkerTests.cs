using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Grasshopper.Kernel;
using RENDALOR.TelteRa.Grasshopper1.Components;
using Xunit;

namespace RENDALOR.Tests.Grasshopper
{
    [Collection("Core session")]
    public class BackgroundWorkerTests
    {
        private class Job : GHC_BackgroundWorker<object>
        {
            public Job() : base(true, new GH_InstanceDescription("Job", "Job", "Works.", "Params", "Util"), GH_Exposure.hidden, null) { }

            public override Guid ComponentGuid => new Guid("0b7c2f1e-6d4a-4e8b-9a3f-5c1d2e7f8a90");
            public Task<object[]> Running { get => Worker; set => Worker = value; }
            public CancellationTokenSource Source => CancellationTokenSource;
            protected override double NormalizedProgress { get; set; } = double.NaN;
            protected override int WorkEnablingInputIndex => -1;
            protected override void SetOutputs(IGH_DataAccess io, object result) { }
            protected override Task<object> CreateTask(List<object> arguments) => null;
            protected override Func<object> CreateFunction(List<object> arguments) => null;
            protected override void ReinitializeJob() { }
            protected override bool ReadAndCompareInput(IGH_DataAccess io, IGH_Param parameter, int index, object prior, out object data) { data = null; return false; }
            protected override void RegisterInputs(GH_InputParamManager inputs) { }
            protected override void RegisterOutputs(GH_OutputParamManager outputs) { }
        }

        [Fact]
        public void LockingStopsARunningJobAndUnlockingStartsItAgain()
        {
            AddIn.Load();
            var job = new Job();
            job.ReinitializeJobs(false, false);
            job.Running = new TaskCompletionSource<object[]>().Task;

            job.Locked = true;
            Assert.True(job.Source.IsCancellationRequested);

            job.Locked = false;
            Assert.Null(job.Running);
            Assert.False(job.Source.IsCancellationRequested);
        }
    }
}
