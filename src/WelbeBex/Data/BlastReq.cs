using System.Collections.Generic;
using Bralefen.Serialization;

namespace WelbeBex.Data
{
    /// <summary>
    /// Blast request: the bullet code (BulletHelper layout), the SIDs of the fish it hit and the
    /// bullet's direction, in this order.
    /// </summary>
    public class BlastReq : Serializable
    {
        public int m_BulletCode;
        public List<short> m_vecFishSID = new List<short>();
        public float m_BulletX;
        public float m_BulletY;

        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue(() => this.m_BulletCode);
            info.AddValue(() => this.m_vecFishSID);
            info.AddValue(() => this.m_BulletX);
            info.AddValue(() => this.m_BulletY);
        }
    }
}
