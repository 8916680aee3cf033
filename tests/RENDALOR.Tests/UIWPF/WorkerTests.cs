using System;
using System.Threading;
using System.Threading.Tasks;
using RENDALOR.UI.WPF.ViewModels.Applications.Workers;
using Xunit;

namespace RENDALOR.Tests.UIWPF
{
    public class WorkerTests
    {
        [Fact]
        public async Task A_step_failing_after_an_await_stops_the_run()
        {
            var secondRan = false;
            var failing = new VM_WorkerStep("build", "") { Action = async () => { await Task.Yield(); throw new InvalidOperationException("build failed"); } };
            var second = new VM_WorkerStep("deploy", "") { Action = () => { secondRan = true; return Task.CompletedTask; } };
            var screen = new VM_MultiStepWorkerScreen();
            screen.Steps.Add(failing);
            screen.Steps.Add(second);

            Assert.False(await screen.ExecuteAllSteps(CancellationToken.None, _ => true));
            Assert.Equal(WorkerState.Failed, failing.State);
            Assert.False(secondRan);
        }
    }
}
