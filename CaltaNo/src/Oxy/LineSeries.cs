/*
 * An OxyPlot line series with a `Name`, which `PlotModelInteractive` matches against its active
 * series name.
 */
using OxyPlot.Series;

namespace CaltaNo.Oxy
{
    public class LineSeries : OxyPlot.Series.LineSeries
    {
        public string Name { get; protected set; }

        public LineSeries(string name)
        {
            Name = name;
        }
    }
}
