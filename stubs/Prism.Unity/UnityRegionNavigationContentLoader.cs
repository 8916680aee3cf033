// Stand-in for Prism.Unity's Prism.Unity.Regions.UnityRegionNavigationContentLoader.
using System;
using System.Collections.Generic;
using System.Linq;
using CommonServiceLocator;
using Prism.Regions;
using Unity;

namespace Prism.Unity.Regions
{
    /// <summary>
    /// Navigation content loader that knows views by their Unity registration name: a region view of the
    /// type registered under the target name is reused, else one is resolved from that registration.
    /// </summary>
    public class UnityRegionNavigationContentLoader : RegionNavigationContentLoader
    {
        private readonly IUnityContainer _container;

        public UnityRegionNavigationContentLoader(IServiceLocator serviceLocator, IUnityContainer container)
            : base(serviceLocator)
        {
            _container = container;
        }

        protected override IEnumerable<object> GetCandidatesFromRegion(IRegion region, string candidateNavigationContract)
        {
            var candidates = base.GetCandidatesFromRegion(region, candidateNavigationContract);
            if (candidates.Any())
                return candidates;

            var registration = FindRegistration(candidateNavigationContract);
            return registration == null
                ? candidates
                : base.GetCandidatesFromRegion(region, registration.MappedToType.FullName);
        }

        protected override object CreateNewRegionItem(string candidateTargetContract)
        {
            var registration = FindRegistration(candidateTargetContract);
            if (registration == null)
                throw new InvalidOperationException($"No view is registered under the name {candidateTargetContract}.");

            return _container.Resolve(registration.RegisteredType, candidateTargetContract);
        }

        private IContainerRegistration FindRegistration(string name)
        {
            return _container.Registrations.FirstOrDefault(r => string.Equals(r.Name, name, StringComparison.Ordinal));
        }
    }
}
