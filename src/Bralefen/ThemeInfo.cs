/*
 * Describes one theme: its name, title, description, player and room counts, server type and a raw
 * status stream. GetObjectData passes these to SerializationInfo in a fixed order. All setters are
 * private, and the constructor starts every field at empty, zero or UNDEF.
 */
namespace Bralefen
{
    using System;
    using System.IO;
    using System.Linq.Expressions;
    using Ishtar;
    using Bralefen.Serialization;
    using Bralefen.Types;

	/// <summary>
	/// ThemeInfo
	/// server端ThemeInfo的交易訊息
	/// </summary>
    public class ThemeInfo : Serializable
    {
		#region constructor
		public ThemeInfo() : base()
		{
			this.themeName 			= string.Empty;
			this.themeTitle	   		= string.Empty;
			this.themeDesc 			= string.Empty;
			this.maxPlayers    		= 0;
			this.numPlayers    		= 0;
			this.maxRooms	   		= 0;
			this.numPlayingRooms 	= 0;
			this.gameServerType 	= GameServerType.UNDEF;
			// The status starts as an empty stream, not null.
			this.customStatus = new MemoryStream();
		}
        #endregion

		#region interface Serializable
		public void GetObjectData(SerializationInfo info)
		{
			// The name is written as a narrow string, while the description and title are written
			// as wide strings. The description goes before the title, which is the reverse of
			// their declaration order below.
			info.AddValue(()=>this.themeName, StringType.NARROW);
			info.AddValue(()=>this.themeDesc, StringType.WIDE);
			info.AddValue(()=>this.themeTitle, StringType.WIDE);
			info.AddValue(()=>this.maxPlayers);
			info.AddValue(()=>this.numPlayers);
			info.AddValue(()=>this.maxRooms);
			info.AddValue(()=>this.numPlayingRooms);
			info.AddValue(()=>this.gameServerType);
			info.AddValue(()=>this.customStatus);
		}
		#endregion

		#region public member
        public string themeName { get; private set; }

        public string themeTitle { get; private set; }

        public string themeDesc { get; private set; }
        
        public uint maxPlayers { get; private set; }
        
        public uint numPlayers { get; private set; }
		        
        public uint maxRooms { get; private set; }
        
        public uint numPlayingRooms { get; private set; }

        public GameServerType gameServerType { get; private set; }

        /// <summary>
        /// Opaque status bytes; this class gives them no structure.
        /// </summary>
        public MemoryStream customStatus { get; private set; }
		#endregion
    }
}
