namespace PRILALIO
{
    /// <summary>
    /// One section of the EQ graph's logarithmic x axis: the pixels from Xaxis1 to Xaxis2 (Delta
    /// wide) show the frequencies from Frequency1 to Frequency2.
    /// </summary>
    public class GraphXAxis
    {
        public string FrequencyLable { get; set; }
        public double Xaxis1 { get; set; }
        public double Xaxis2 { get; set; }
        public double Delta { get; set; }
        public double Frequency1 { get; set; }
        public double Frequency2 { get; set; }
    }
}
