namespace WelbeBex.Data
{
    /// <summary>
    /// A server message's payload as the FSM receives it.
    /// </summary>
    public interface IGameData
    {
    }
}
