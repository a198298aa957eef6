namespace WelbeBex
{
    /// <summary>
    /// The electric jellyfish bonus's shot: a discharge where it is put; every swimming fish within
    /// its net radius is struck.
    /// </summary>
    public class Electric : BulletBase
    {
        public override void Move()
        {
            Hit(FishInNet(transform.position));
        }
    }
}
