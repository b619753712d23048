namespace FeatureDiagnostics
{
    /// <summary>
    /// The edges of one histogram bin; null is an open end. In a table of raw NTC readings the
    /// lower temperature comes from the higher reading, so LowerBoundFromHigherCurentInclusive
    /// holds the higher reading there.
    /// </summary>
    public class HistogramBinRange
    {
        public int? LowerBoundFromHigherCurentInclusive { get; set; }
        public int? UpperBoundUppperFromLowerCurrentExclusive { get; set; }
    }
}
