namespace WelbeBex
{
    /// <summary>
    /// The bomb crab bonus's shot: it bursts where it is put, and every swimming fish within its net
    /// radius (the bomb's range) is hit.
    /// </summary>
    public class Bomb : BulletBase
    {
        public override void Move()
        {
            Hit(FishInNet(transform.position));
        }
    }
}
