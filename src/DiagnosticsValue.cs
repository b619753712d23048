using System.Collections.Generic;

namespace FeatureDiagnostics
{
    /// <summary>
    /// One diagnostics value as shown: a label, a unit and, in each kind below, the value.
    /// </summary>
    public abstract class DiagnosticsValue
    {
        public string DisplayName { get; set; }
        public string DisplayUnit { get; set; }
    }

    /// <summary>
    /// A number; DisplayNameExt numbers entries that share a label, such as fault codes.
    /// </summary>
    public class SingleDiagnosticsValue : DiagnosticsValue
    {
        public int? DisplayNameExt { get; set; }
        public long? DriverValue { get; set; }
    }

    public class TimeDiagnosticsValue : DiagnosticsValue
    {
        public uint? DriverValue { get; set; }
    }

    /// <summary>
    /// A status flag; null where no bit was read.
    /// </summary>
    public class BitDiagnosticsValue : DiagnosticsValue
    {
        public bool? DriverValue { get; set; }
    }

    /// <summary>
    /// A histogram: one item per bin.
    /// </summary>
    public class ListDiagnosticsValue : DiagnosticsValue
    {
        public List<DiagnosticsValueListItem> ListItems { get; set; }
    }

    public class DiagnosticsValueListItem
    {
        public string DisplayName { get; set; }
        public int DriverValue { get; set; }
    }
}
