/*
 * Lets a caller start a diagnostics read with ReadConfiguration, learn its outcome from ReadDone,
 * and take the values from DiagnosticsViewModel.
 */
using System;
using FeatureGenerics;

namespace FeatureDiagnostics
{
    public interface IDiagnosticsDataHandler
    {
        event EventHandler<ResultEventArgs> ReadDone;
        DiagnosticsViewModel DiagnosticsViewModel { get; }
        int ScriptVersion { get; }
        void ReadConfiguration();
    }
}
