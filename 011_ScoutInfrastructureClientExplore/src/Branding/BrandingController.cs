/*
 * Keeps a set of module ids whose branding is overridden, in one shared instance. Lazy's default
 * mode creates that instance once, on first access to Instance. Adding an id twice is harmless
 * because the HashSet ignores duplicates.
 */
using System;
using System.Collections.Generic;

namespace Scout.Infrastructure.Client.Explorer.Branding
{
    public class BrandingController
    {
        private static readonly Lazy<BrandingController> InstanceFactory = new Lazy<BrandingController>(() => new BrandingController());

        public static BrandingController Instance => InstanceFactory.Value;

        private readonly HashSet<Guid> _overridenModules;
        private BrandingController()
        {
            _overridenModules = new HashSet<Guid>();
        }

        public void OverrideModule(Guid moduleId)
        {
            _overridenModules.Add(moduleId);
        }
        public bool IsModuleOverriden(Guid moduleId)
        {
            return _overridenModules.Contains(moduleId);
        }
    }
}
