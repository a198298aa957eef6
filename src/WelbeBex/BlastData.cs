using UnityEngine;

namespace WelbeBex
{
    /// <summary>
    /// What a fish needs to know about the blast that killed it: who shot, the pay (Bet × Odds) and
    /// the bullet.
    /// </summary>
    public class BlastData
    {
        public bool IsLocal;
        public int Player;
        public int Bet;
        public int Odds;
        public ENUM_BULLET_TYPE BulletType;
        public Vector2 BulletDirection;
    }
}
