namespace WelbeBex
{
    /// <summary>
    /// A state and the one before it. It is a struct, so a field of this type works unassigned and
    /// every Transition changes the field in place. OnEntryAction runs after the change, so it reads
    /// the new Current and the old state as Last.
    /// </summary>
    public struct WelbeBex_StateMachine<T> where T : struct
    {
        public delegate void Action();

        public Action OnEntryAction;

        private T m_Current;
        private T m_Last;

        public T Current { get { return m_Current; } }
        public T Last { get { return m_Last; } }

        public void Transition(T state)
        {
            m_Last = m_Current;
            m_Current = state;
            if (OnEntryAction != null)
                OnEntryAction();
        }
    }
}
