/*
 * Two connection states, carried by the controller service's state-change event.
 */
namespace CalmeRo.Comm
{
    public enum DeviceState : int
    {
        Disconnected = 10,
        Connected = 11,
    }
}
