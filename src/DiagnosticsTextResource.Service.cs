using System.Resources;

namespace FeatureDiagnostics
{
    public static partial class DiagnosticsTextResource
    {
        /// <summary>
        /// Looks up the strings of DiagnosticsTextResource.resx in the current UI culture.
        /// </summary>
        public static ResourceManager ResourceService { get; } = new ResourceManager(typeof(DiagnosticsTextResource).FullName, typeof(DiagnosticsTextResource).Assembly);
    }
}
