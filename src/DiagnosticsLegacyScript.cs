/*
 * Supplies a diagnostics script that reads nothing from the device. It reports no memory banks and
 * its specific read step is empty, so an update only resets the base fields and clears the lists.
 * Feature results can still be raised from outside through a public wrapper.
 */
using CommLayerInterface;
using NetworkLayout;
using System;

namespace FeatureDiagnostics
{
    [Obsolete]
    public class DiagnosticsLegacyScript : DiagnosticsScript
    {
        public DiagnosticsLegacyScript(CommLayer.ICommunicationManager commManager, Utility.Types.CancellationToken cancellationToken = null)
            : base(commManager, cancellationToken)
        {

        }

        public override System.Collections.Generic.List<ushort> UsedMemoryBanks()
        {
            return new System.Collections.Generic.List<ushort>();
        }

        /// <summary>
        /// Passes the arguments straight to the base event raiser, so code outside the script
        /// hierarchy can report a feature result for a node.
        /// </summary>
        public void InvokeFeatureReceived(String featureName, NetworkNode node, bool result)
        {
            InvokeFeatureReceivedEvent(featureName, node, result);
        }

        protected override void ReadSpecificDiagnostics(NetworkNode node)
        {
        }
    }
}
