using UnityEngine;

namespace WelbeBex {
    /// <summary>
    /// base of game system
    /// </summary>
    public abstract class GameSystemBase {
        /// <summary>
        /// initialize
        /// </summary>
        public abstract void Initialize();

        /// <summary>
        /// release
        /// </summary>
        public abstract void Release();

        /// <summary>
        /// update
        /// </summary>
        public abstract void Update(float deltaTime);
    }
}
