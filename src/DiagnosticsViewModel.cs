using System.Collections.Generic;

namespace FeatureDiagnostics
{
    /// <summary>
    /// The diagnostics values a data handler hands to the view.
    /// </summary>
    public class DiagnosticsViewModel
    {
        public IList<DiagnosticsValue> Values { get; set; }
    }
}
