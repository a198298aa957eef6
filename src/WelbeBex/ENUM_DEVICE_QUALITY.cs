/*
 * Three device quality levels, numbered 0 to 2 from lowest up.
 */
using UnityEngine;

namespace WelbeBex
{
    public enum ENUM_DEVICE_QUALITY
    {
        LOWER,
        DEFAULT,
        HIGHER,
    }
}
