using RENDALOR.Reflection.Attributes;
using System;

namespace RENDALOR.UniversalRobots.Control.Subsystems.Dashboard
{
    /// <summary>
    /// The attribute and ProgramVersion both read _version, so the declared version and the reported
    /// version cannot drift apart.
    /// </summary>
    [ControllerCapabilityImplementation(name: "Dashboard 3.3", description: "Controller administration via Dashboard.", applicableControllerType: typeof(URController), version: _version, strict: true, new Type[0])]
    public class DashboardManager3_3_0 : DashboardManager
    {
        private const string _version = "3.3.0.145";
        protected override string ProgramVersion => _version;
    }
}
