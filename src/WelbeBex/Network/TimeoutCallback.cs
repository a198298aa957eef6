/*
 * Parameterless handler, called with no data when a timeout fires.
 */
namespace WelbeBex.Network
{
    public delegate void TimeoutCallback();
}
