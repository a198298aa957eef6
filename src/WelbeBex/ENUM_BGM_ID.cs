/*
 * Names six background music tracks, numbered 0 to 5 by position.
 */
namespace WelbeBex
{
    public enum ENUM_BGM_ID
    {
        BGM_01,
        BGM_02,
        BGM_03,
        BGM_04,
        BGM_05,

        BGM_06,
    }
}
