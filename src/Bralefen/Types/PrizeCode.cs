namespace Bralefen.Types
{
    /// <summary>
    /// A prize: its PrizeKind and an id within the kind; as text "kind,id".
    /// </summary>
    public class PrizeCode
    {
        public PrizeCode(byte kind, uint id)
        {
            this.kind = kind;
            this.id = id;
        }

        public byte kind { get; private set; }

        public uint id { get; private set; }

        public static PrizeCode Icoin()
        {
            return new PrizeCode(PrizeKind.ICOIN, 0);
        }

        public override string ToString()
        {
            return kind + "," + id;
        }

        /// <summary>
        /// Leaves this code as it is when the text is not "kind,id".
        /// </summary>
        public bool TryParse(string text)
        {
            string[] parts = (text ?? string.Empty).Split(',');
            byte kind;
            uint id;
            if (2 != parts.Length || !byte.TryParse(parts[0], out kind) || !uint.TryParse(parts[1], out id))
            {
                return false;
            }
            this.kind = kind;
            this.id = id;
            return true;
        }
    }
}
