using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using RENDALOR.TelteRa.Grasshopper1.UI.WPF.Documentation.ComponentBrowser.ViewModels;
using RENDALOR.TelteRa.Grasshopper1.UI.WPF.Migration.ViewModels;
using Xunit;

namespace RENDALOR.Tests.Grasshopper
{
    [Collection("Core session")]
    public class MigrationViewModelTests
    {
        private class Component : GH_Component
        {
            private readonly string _input;

            public Component(string input) : base(input, input, input, "Params", "Util")
            {
                _input = input;
                Params.Input.Clear();
                RegisterInputParams(new GH_InputParamManager(this));
            }

            public override Guid ComponentGuid => new Guid("5d0a4f0e-8a3c-4b7e-9f5e-2a6a1c7d3b21");
            protected override void RegisterInputParams(GH_InputParamManager pManager)
            {
                if (_input != null)
                    pManager.AddTextParameter(_input, _input, _input, GH_ParamAccess.item);
            }
            protected override void RegisterOutputParams(GH_OutputParamManager pManager) { }
            protected override void SolveInstance(IGH_DataAccess DA) { }
        }

        private class Migrated : VM_MigratedComponentBase
        {
            public Migrated(IGH_Component component) : base(component) { }

            public void Set(IGH_Component component) => Component = component;
        }

        [Fact]
        public void NewComponentNotifiesItsOwnInputs()
        {
            AddIn.Load();
            var migrated = new Migrated(new Component("Old"));
            Assert.Equal("Old", migrated.Inputs.Single().Name);
            List<VM_GrasshopperComponentParameter> notified = null;
            migrated.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(migrated.Inputs)) notified = migrated.Inputs; };

            migrated.Set(new Component("New"));

            Assert.Equal("New", notified.Single().Name);
            Assert.Same(migrated.Inputs, notified);
        }
    }
}
