/*
 * Three network states, from GOOD (0) through DELAY to BAD (2).
 */
namespace WelbeBex
{
    public enum ENUM_NETWORK_STATUS
    {
        GOOD,
        DELAY,
        BAD,
    }
}
