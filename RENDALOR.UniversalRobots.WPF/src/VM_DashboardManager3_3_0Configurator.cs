/*
 * Selects DashboardManager3_3_0 as the concrete type that the inherited dashboard lookup and
 * creation logic searches for and builds.
 */
using System;
using System.Runtime.Serialization;
using RENDALOR.UniversalRobots.Control.Subsystems.Dashboard;

namespace RENDALOR.UniversalRobots.WPF.ViewModels.Subsystems
{
    [DataContract]
    public class VM_DashboardManager3_3_0Configurator : VM_DashboardManagerConfigurator
    {
        protected override Type ImplementationType { get; } = typeof(DashboardManager3_3_0);
    }
}
