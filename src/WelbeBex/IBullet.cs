/*
 * Read-only view of a bullet's code and kinds, plus a settable local-player flag.
 */
namespace WelbeBex
{
    public interface IBullet
    {
        int BulletCode { get; }
        bool isLocalPlayer { get; set; }
        ENUM_CANNON_TYPE CannonType { get; }
        ENUM_BULLET_TYPE BulletType { get; }
    }
}
