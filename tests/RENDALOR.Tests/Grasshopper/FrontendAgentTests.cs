using System.ComponentModel;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Components;
using RENDALOR.TelteRa.Grasshopper1.UI.WPF.Frontends.Components;
using Xunit;

namespace RENDALOR.Tests.Grasshopper
{
    public class FrontendAgentTests
    {
        private class Agent : FrontendAgentBase
        {
            public int LockChanges;

            public Agent() : base(null) { }

            protected override void OnComponentStateChanged(IGH_DocumentObject sender, GH_ObjectChangedEventArgs e)
            {
                if (e.Type == GH_ObjectEventType.Locked)
                    LockChanges++;
                base.OnComponentStateChanged(sender, e);
            }
        }

        [Fact]
        public void AgentHearsTheComponentUnlockedAfterItWasLocked()
        {
            var component = new GH_PlaceholderComponent();
            var agent = new Agent { Component = component };

            component.Locked = true;
            component.Locked = false;

            Assert.Equal(2, agent.LockChanges);
        }
    }
}
