// Stand-in for the monitoring product's configuration component (see README.md): the
// statistical database settings, read from the stand-in's settings file.
namespace AXEMCFGLib
{
    public interface IEMStatsSettings
    {
        string ConnectionString { get; }
        string ConnectionEPassword { get; }
        string GraphsLocalPath { get; }
    }

    internal class EMStatsSettings : IEMStatsSettings
    {
        public string ConnectionString { get; set; }
        public string ConnectionEPassword { get; set; }
        public string GraphsLocalPath { get; set; }
    }
}
