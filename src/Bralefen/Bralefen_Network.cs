/*
 * Moves keyed item lists over a game client connection in two ways. Observer subscribes by sending
 * a link command wrapped in the caller's command byte. It then takes two kinds of server batches:
 * export batches, which are applied at once, and update batches, which are held in a queue until
 * the export-end command arrives. SequenceCommandSender splits a list of items into pieces of
 * under 1024 bytes. Each piece carries a header with a shared serial number, and the final piece
 * also carries an Extends value. SequenceCommandReceiver puts the pieces back together by serial
 * number until it gets a piece flagged as ended.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq.Expressions;
using Bralefen.Common;
using Bralefen.Serialization;
using Bralefen.User;
using Ishtar;

namespace Bralefen
{

	#region Observer

	#region Observer/ObserverFoundation
	public partial class ObserverFoundation<Key,Item>
	where Key : new()
	where Item : new()
	{
		public class ItemUpdate
		{
			public ItemUpdate()
			{
				item = new Item();
				toErase = false;
			}
			public ItemUpdate(Key k, Item i)
			{
				key = k;
				item = i;
				toErase = false;
			}
			/// <summary>
			/// Builds an erase entry; item is left unset, which is harmless because WriteToStream
			/// never writes the item when toErase is true.
			/// </summary>
			public ItemUpdate(Key k, ToErase e)
			{
				key = k;
				toErase = true;
			}
			
			public Key key {
				get;
				private set;
			}
			public Item item {
				get;
				private set;
			}
			public bool toErase {
				get;
				private set;
			}
			
			/// <summary>
			/// Wire layout is key, then the erase flag, then the item only when the flag is false;
			/// ReadFromStream must read the fields back in exactly this order.
			/// </summary>
			public void WriteToStream( MemoryStream sw ) {
				Serializer.Serialize( sw, this.key );
				Serializer.Serialize( sw, this.toErase );
				if( ! this.toErase ) {
					Serializer.Serialize( sw, this.item );
				}
			}
			public void ReadFromStream( MemoryStream sr ) {
				// Values are read into locals and assigned only at the end, so if a Deserialize
				// call throws, this object's properties keep their earlier values.
				Key key = default(Key);
				bool toErase = false;
				Item item = new Item();
				Serializer.Deserialize( sr, ref key );
				Serializer.Deserialize( sr, ref toErase );
				if( ! toErase ) {
					// For an erase entry nothing more is read, so item ends up as the fresh new
					// Item() made above rather than anything sent.
					Serializer.Deserialize( sr, ref item );
				}
				this.key = key;
				this.toErase = toErase;
				this.item = item;
			}
		}
	} // class ObserverFoundation<Key,Item>

	/// <summary>
	/// Derived classes supply UpdateItems; this base class handles linking, unlinking and the order
	/// in which export and update batches are applied.
	/// </summary>
	public abstract class Observer<Key,Item,Header>
		: ObserverFoundation<Key,Item>
	where Key : new()
	where Item : new()
	where Header : new()
	{
		
		public const byte O2S_LINK = (byte)1;
		public const byte O2S_UNLINK = (byte)2;
		public const byte S2O_EXPORT = (byte)3;
		public const byte S2O_EXPORT_END = (byte)4;
		public const byte S2O_UPDATE_ITEMS = (byte)5;
		
		public static Header ReadHeader( Command cmd ) {
			return cmd.ReadObject<Header>();
		}
		
		protected Observer( string name, IGameClient gameClient, byte sendingCommand, Header header ) {
			this.m_name = name;
			this.m_gameClient = gameClient;
			this.m_sendingCommand = sendingCommand;
			this.m_exportEnded = false;
			this.m_header = header;
			
			// Subscribing happens in the constructor itself: an O2S_LINK sub-command carrying the
			// header is sent inside the m_sendingCommand envelope.
			this.m_gameClient.SendCommand( new Command( m_sendingCommand, new Command(O2S_LINK, m_header) ) );
		}
		~Observer() {
			// Unlink is guarded by m_unlinked, so running the finalizer after an explicit Unlink
			// sends nothing more.
			Unlink();
		}
		
		public bool IsReady() {
			return this.m_exportEnded;
		}
		public void Unlink() {
			if( this.m_unlinked ) {
				return;
			}
			
			this.m_unlinked = true;
			
			this.m_gameClient.SendCommand( new Command( m_sendingCommand, new Command(O2S_UNLINK, m_header) ) );
		}
		
		public virtual void OnCommand( Command command ) {
			// Every incoming command wraps one sub-command, and the sub-command's type picks the
			// branch below.
			Command subCommand = command.ReadObject<Command>();
			switch( subCommand.type )
			{
			case S2O_UPDATE_ITEMS:
				// Updates that arrive before the export ends build up in m_updateQueue, and
				// nothing is applied until S2O_EXPORT_END flushes them, so they land on top of the
				// exported state.
				ReadItemsFromCommand( subCommand, this.m_updateQueue );
				if( this.m_exportEnded ) {
					UpdateItems( this.m_updateQueue );
				}
				break;
			case S2O_EXPORT:
				ReadItemsFromCommand( subCommand, this.m_exportQueue );
				UpdateItems( this.m_exportQueue );
				break;
			case S2O_EXPORT_END:
				// Held updates are applied before IsReady turns true. The same queue object is
				// passed each time, so anything UpdateItems leaves in it is still there on the
				// next call.
				UpdateItems( this.m_updateQueue );
				this.m_exportEnded = true;
				break;
			default:
				Tracer.WriteError( "Unknown command" );
				Tracer.WriteInfo( string.Format( "  name: {0}", this.m_name ) );
				Tracer.WriteInfo( string.Format( "  commandType: {0}, contentLength: {1}",
						subCommand.type, subCommand.contentLength ) );
				break;
			}
		}
		
		protected abstract void UpdateItems( Queue<ItemUpdate> items );
		
		private string m_name;
		private IGameClient m_gameClient;
		private byte m_sendingCommand;
		private bool m_unlinked;
		private bool m_exportEnded;
		private Header m_header;
		private Queue<ItemUpdate> m_exportQueue = new Queue<ItemUpdate>();
		private Queue<ItemUpdate> m_updateQueue = new Queue<ItemUpdate>();
		
		protected void ReadItemsFromCommand( Command cmd, Queue<ItemUpdate> items ) {
			ushort contentLegth = cmd.contentLength;
			// The stream is limited to contentLength bytes, so any spare bytes in contentData past
			// that length are never parsed.
			MemoryStream sr = new MemoryStream( cmd.contentData, 0, contentLegth );
			
			Header packet = new Header();
			// The leading Header is read only to move the stream past it; items start right after
			// it.
			Serializer.Deserialize( sr, ref packet );
			
			while( sr.Length > sr.Position ) {
				try {
					ItemUpdate item = new ItemUpdate();
					item.ReadFromStream( sr );
					items.Enqueue( item );
				} catch( Exception e ) {
					// Updates already enqueued stay in the queue. The exception is logged with the
					// read position and rethrown to the caller.
					Tracer.WriteError( string.Format( "Read ItemUpdate from command content failed, reason={0}",
							e.Message ) );
					Tracer.WriteInfo( string.Format( "  name: {0}, ", m_name ) );
					Tracer.WriteInfo( string.Format( "  cmdType: {0}", cmd.type ) );
					Tracer.WriteInfo( string.Format( "  currentReadLength: {0}, totalLength: {1}",
							sr.Position, sr.Length ) );
					throw;
				}
			}
		}
		
	}
	#endregion // Observer/ObserverFoundation

	#endregion // Observer

	#region SequenceCommand

	#region Sequence Header
	/// <summary>
	/// Three fields make up the prefix of every sequence piece. The sender writes a placeholder
	/// first and overwrites it later at the same offset, which only works if the header's
	/// serialized length does not depend on its values.
	/// </summary>
	internal sealed class SequenceCommandHeader
	: Serializable
	{
		public SequenceCommandHeader() {
			this.serialNumber = 0;
			this.ended = false;
			this.itemCount = 0;
		}
		
		public void GetObjectData( SerializationInfo info ) {
			info.AddValue( (Expression<Func<uint>>)(() => serialNumber) );
			info.AddValue( (Expression<Func<bool>>)(() => ended) );
			info.AddValue( (Expression<Func<ushort>>)(() => itemCount) );
		}
		
		public uint serialNumber {
			get;
			set;
		}
		public bool ended {
			get;
			set;
		}
		public ushort itemCount {
			get;
			set;
		}
	} // class SequenceCommandHeader
	#endregion // Sequence Header

	/// <summary>
	/// Usage is Begin, then Add for each item, then End; the Send overloads do all three in one
	/// call. All pieces of one sequence share the serial number chosen in Begin.
	/// </summary>
	public sealed class SequenceCommandSender<Item,Extends>
	where Item : new()
	where Extends : new()
	{
		public delegate void CommandSenderDelegate( Command command );
		
	#region Constructor - Initialize member
		
		public SequenceCommandSender( CommandSenderDelegate sender, byte sendingCommand ) {
			Assert.IsNotNull( ()=>sender );
			
			this.m_sendCommand = sender;
			this.m_sendingCommand = sendingCommand;
			this.m_sending = false;
			this.m_serialNumber = 0;
			this.m_itemCount = 0;
			this.m_writtenLength = 0;
			this.m_skipedLength = 0;
			
			this.m_extends = new Extends();
			this.m_buffer = new MemoryStream( BUFFER_LENGTH );
		}
		
	#endregion
		
	#region Public methods
		
		public void Begin() {
			Assert.IsTrue( ()=>!this.m_sending );
			
			this.m_sending = true;
			// The serial number is taken once per sequence and copied into every piece header,
			// which is how the receiver groups pieces.
			this.m_serialNumber = new SerialNumber().GetObjectNumber();
			this.m_itemCount = 0;
			this.m_skipedLength = 0;
		}
		
		public void Add( Item item ) {
			Assert.IsTrue( ()=>this.m_sending );
			
			// A written length of zero means no piece is open, so this item has to start one,
			// header placeholder included.
			if( this.m_writtenLength == 0 ) {
				AddFirstItemInPiece( item );
				return;
			}
			
			this.m_buffer.Seek( this.m_writtenLength, SeekOrigin.Begin );
			long beginPosition = this.m_buffer.Position;
			Serializer.Serialize( this.m_buffer, item );
			// An item is accepted only if the piece stays under MAX_PIECE_LENGTH. For example, if
			// the piece ends at 1000 and the item ends at 1030, the buffer is cut back to 1000,
			// the full piece goes out, and the item starts the next piece.
			if( this.m_buffer.Position < MAX_PIECE_LENGTH ) {
				this.m_itemCount++;
				this.m_writtenLength = this.m_buffer.Position;
				return;
			}
			
			this.m_buffer.SetLength( beginPosition );
			SendPiece( false );
			
			// A first item is never size-checked, so a single item larger than the limit still
			// goes out alone in its own piece.
			AddFirstItemInPiece( item );
		}
		
		public void End() {
			Assert.IsTrue( ()=>this.m_sending );
			
			// Every Add leaves at least one item in the open piece, so a count of zero here means
			// nothing was added since Begin. The sequence is then a single empty piece that
			// carries only Extends.
			if( this.m_itemCount == 0 ) {
				SendEmptyPiece();
			} else {
				SendPiece( true );
			}
			
			this.m_skipedLength = 0;
			this.m_sending = false;
		}
		
		public void End( Extends extends ) {
			Assert.IsTrue( ()=>this.m_sending );
			
			// m_extends keeps this value afterwards, so a later plain End() sends the same Extends
			// again.
			this.m_extends = extends;
			
			End();
		}
		
		public void Send( List<Item> items ) {
			Begin();
			
			int count = items.Count;
			for( int i=0; i<count; ++i ) {
				Add( items[i] );
			}
			
			End();
		}
		public void Send( List<Item> items, Extends extends ) {
			Begin();
			
			int count = items.Count;
			for( int i=0; i<count; ++i ) {
				Add( items[i] );
			}
			
			End( extends );
		}
		
	#endregion // Public methods


	#region Private methods

		private void AddFirstItemInPiece( Item item ) {
			Assert.IsTrue( ()=>this.m_sending );
			Assert.IsTrue( ()=>this.m_writtenLength == 0 && 0 == this.m_itemCount );
			
			// A default header is written as a placeholder; SendPiece later seeks back to this
			// offset and overwrites it with the real serial number, ended flag and count.
			this.m_buffer.Seek( this.m_skipedLength, SeekOrigin.Begin );

			SequenceCommandHeader header = new SequenceCommandHeader();
			Serializer.Serialize( this.m_buffer, header );
			Serializer.Serialize( this.m_buffer, item );
			
			this.m_itemCount = 1;
			this.m_writtenLength = this.m_buffer.Position;
		}

		private void SendPiece( bool isEnded ) {
			Assert.IsTrue( ()=>this.m_sending );
			Assert.IsTrue( ()=>0 < this.m_itemCount );
			
			if( isEnded ) {
				bool isNeededPushEmptyPiece = true;;
				
				// The final piece tries to append Extends after its items. If that pushes it to
				// the limit, the Extends bytes are cut off, this piece goes out with ended false,
				// and a separate empty piece carries Extends with ended true.
				this.m_buffer.Seek( this.m_writtenLength, SeekOrigin.Begin );
				long extendsBegin = this.m_buffer.Position;
				Serializer.Serialize( this.m_buffer, this.m_extends );
				if( this.m_buffer.Position < MAX_PIECE_LENGTH ) {
					isNeededPushEmptyPiece = false;
					this.m_writtenLength = this.m_buffer.Position;
				} else {
					this.m_buffer.SetLength( extendsBegin );
				}
				
				this.m_buffer.Seek( this.m_skipedLength, SeekOrigin.Begin );
				
				SequenceCommandHeader header = new SequenceCommandHeader();
				header.serialNumber = this.m_serialNumber;
				header.ended = ! isNeededPushEmptyPiece;
				header.itemCount = this.m_itemCount;
				
				Serializer.Serialize( this.m_buffer, header );
				
				this.m_sendCommand( new Command(this.m_sendingCommand, this.m_buffer.ToArray()) );
				// SetLength(0) also moves Position back to 0, and the zeroed counters satisfy the
				// assertions in SendEmptyPiece when it is called next.
				this.m_buffer.SetLength( 0 );
				this.m_itemCount = 0;
				this.m_writtenLength = 0;
				
				if( isNeededPushEmptyPiece ) {
					SendEmptyPiece();
				}
			} else {
				// This branch handles a full piece in the middle of a sequence: the real header
				// goes over the placeholder, and ended stays false.
				SequenceCommandHeader header = new SequenceCommandHeader();
				header.serialNumber = this.m_serialNumber;
				header.ended = isEnded;
				header.itemCount = this.m_itemCount;
				
				this.m_buffer.Seek( this.m_skipedLength, SeekOrigin.Begin );
				Serializer.Serialize( this.m_buffer, header );
				
				this.m_sendCommand( new Command(this.m_sendingCommand, this.m_buffer.ToArray()) );
				
				this.m_buffer.Seek( 0, SeekOrigin.Begin );
				this.m_buffer.SetLength( 0 );
				
				this.m_itemCount = 0;
				this.m_writtenLength = 0;
			}
		}

		private void SendEmptyPiece() {
			Assert.IsTrue( ()=>this.m_sending );
			Assert.IsTrue( ()=>this.m_writtenLength == 0 && 0 == this.m_itemCount );
			
			SequenceCommandHeader header = new SequenceCommandHeader();
			header.serialNumber = this.m_serialNumber;
			header.ended = true;
			header.itemCount = 0;
			
			this.m_buffer.Seek( this.m_skipedLength, SeekOrigin.Begin );
			Serializer.Serialize( this.m_buffer, header );
			// An empty piece is the only kind whose header says zero items; right after it comes
			// the Extends value that Receive expects when ended is true.
			Serializer.Serialize( this.m_buffer, this.m_extends );
			
			this.m_sendCommand( new Command(this.m_sendingCommand, this.m_buffer.ToArray()) );
			this.m_buffer.SetLength( 0 );
		}

	#endregion // Private methods

	
	#region Private fields

		private const int MAX_PIECE_LENGTH = 1024;
		private const int BUFFER_LENGTH = 2048;
		
		private CommandSenderDelegate m_sendCommand;
		private byte  m_sendingCommand;
		private bool  m_sending;
		private uint  m_serialNumber;
		private ushort  m_itemCount;
		private long  m_writtenLength;
		private long  m_skipedLength;
		
		private Extends m_extends;
		private MemoryStream m_buffer;
		
		internal class SerialNumber
		: AutoNumbered<SerialNumber>
		{
		}
	#endregion // Private fields

	} // class SequenceCommandSender<Item,Extends>
	
	/// <summary>
	/// Items are collected across calls to Receive; once it returns true, GetCount, GetItemAt,
	/// AssignTo and GetExtends give the complete sequence.
	/// </summary>
	public sealed class SequenceCommandReceiver<Item,Extends>
	where Item : new()
	where Extends : new()
	{
	#region Constructor
		
		public SequenceCommandReceiver() {
			this.m_serialNumber = 0;
		}
	#endregion // Constructor
		
	#region Public methods
		public void Reset() {
			// The serial number is stepped past the one just collected, so late pieces of that
			// sequence compare as older and are dropped. With no items held, the number stays the
			// same.
			if( 0 < this.m_items.Count ) {
				this.m_serialNumber++;
			}
			
			this.m_items.Clear();
		}
		
		// @returns
		// 			true : action is ended
		// 			false: action is run on
		public bool Receive( Command cmd ) {
			SequenceCommandHeader header = cmd.ReadObject<SequenceCommandHeader>();
			// Zero means no sequence has been seen yet, so the first serial number that arrives is
			// adopted whatever its value.
			if( this.m_serialNumber == 0 ) {
				this.m_serialNumber = header.serialNumber;
			} else if( Numeric.IsCyclicLessThan(header.serialNumber, this.m_serialNumber) ) {
				return false;
			} else if( Numeric.IsCyclicLessThan(this.m_serialNumber, header.serialNumber) ) {
				this.m_serialNumber = header.serialNumber;
				this.m_items.Clear();
			}
			
			// Capacity is grown once by the piece's item count so the loop below does not
			// reallocate while adding.
			this.m_items.Capacity = this.m_items.Count + header.itemCount;
			for( uint i = 0; i < header.itemCount; ++i ) {
				Item item = cmd.ReadObject<Item>();
				this.m_items.Add( item );
			}
			
			// Extends is read only from the ended piece, which matches the sender putting it only
			// in the final piece.
			if( header.ended ) {
				this.m_extends = cmd.ReadObject<Extends>();
			}
			
			return header.ended;
		}
		
		public int GetCount() {
			return this.m_items.Count;
		}

		public Item GetItemAt( int index ) {
			Assert.IsTrue( ()=>this.m_items.Count > index );
			
			Item item = this.m_items[index];
			return item;
		}
		
		public void AssignTo( List<Item> items ) {
			// Items are appended to the list passed in; whatever it already holds is kept.
			items.Capacity = items.Count + this.m_items.Count;
			items.AddRange( this.m_items );
		}
		
		public Extends GetExtends() {
			// Until an ended piece has been received, this returns default(Extends).
			return this.m_extends;
		}
		
	#endregion // Public methods
		
	#region Private fields
		
		private uint m_serialNumber;
		private List<Item> m_items = new List<Item>();
		private Extends m_extends;

	#endregion // Private fields
		
	} // class SequenceCommandReceiver<Item,Extends>

	#endregion // SequenceCommand
} // namespace Bralefen
