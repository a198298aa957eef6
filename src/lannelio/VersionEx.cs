namespace lannelio
{
    /// <summary>
    /// Version flags that change without a change in Version.cs.
    /// </summary>
    public class VersionEx
    {
        /// <summary>
        /// If check server use, it's true, else it's false.
        /// </summary>
        public static bool IS_CHECK_VERSION = true;

        /// <summary>
        /// Check release version.
        /// </summary>
        public static bool IS_RELEASE_VERSION = true;
    }
}
