/*
 * Supplies the directory path where SeriLogProvider writes its rolling log files.
 */
namespace DaPelsalixWifiCommLib2.Interfaces
{
    public interface IStorage
    {
        string Path { get; }
    }
}
