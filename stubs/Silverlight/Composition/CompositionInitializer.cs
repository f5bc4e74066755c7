// Stand-in for the Silverlight SDK's CompositionInitializer (System.ComponentModel.Composition): satisfies
// a part's imports from the exports of the application's assemblies (the entry assembly and the part's).
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reflection;

namespace System.ComponentModel.Composition
{
    public static class CompositionInitializer
    {
        public static void SatisfyImports(object part)
        {
            var assemblies = new[] { Assembly.GetEntryAssembly(), part.GetType().Assembly }.Where(a => a != null).Distinct();
            var catalog = new AggregateCatalog(assemblies.Select(a => new AssemblyCatalog(a)));
            using (var container = new CompositionContainer(catalog))
            {
                container.SatisfyImportsOnce(part);
            }
        }
    }
}
