/*
 * Defines payloads exchanged with the server. Each one lists its fields for the serializer in
 * GetObjectData, and the order of those calls is the order on the wire. Strings are marked WIDE or
 * NARROW so the serializer knows their encoding. Most setters are private, so values come from
 * constructors or from what the serializer fills in.
 */
using System;
using System.IO;
using System.Linq.Expressions;
using Bralefen.Common;
using Bralefen.Serialization;
using Bralefen.Types;

namespace Bralefen.Protocols
{
	#region UserMessage
	public sealed class UserSendMessage
	: Serializable
	{
		/// <summary>
		/// Empty strings rather than null are the defaults, so serializing a freshly built message
		/// has a value to write for each field.
		/// </summary>
		public UserSendMessage() {
			this.nickname = string.Empty;
			this.message = string.Empty;
		}
		
		public string nickname {
			get;
			set;
		}
		public string message {
			get;
			set;
		}
		
		public void GetObjectData( SerializationInfo info ) {
			// nickname goes on the wire before message; a reader on the other end has to read in
			// this same order.
			info.AddValue( (Expression<Func<string>>)(()=>this.nickname), StringType.WIDE );
			info.AddValue( (Expression<Func<string>>)(()=>this.message), StringType.WIDE );
		}
	} // class UserSendMessage

	public sealed class UserReceivedMessage
	: Serializable
	{
		public UserReceivedMessage()
		: this( string.Empty, string.Empty, 0 ) {
		}
		/// <summary>
		/// id is written after both strings; the parameterless constructor sets it to 0.
		/// </summary>
		public UserReceivedMessage( string nickname, string message, uint id ) {
			this.nickname = nickname;
			this.message = message;
			this.id = id;
		}
		
		public void GetObjectData( SerializationInfo info ) {
			info.AddValue( (Expression<Func<string>>)(()=>this.nickname), StringType.WIDE );
			info.AddValue( (Expression<Func<string>>)(()=>this.message), StringType.WIDE );
			info.AddValue( (Expression<Func<uint>>)(()=>this.id) );
		}
		
		public string nickname {
			get;
			private set;
		}
		public string message {
			get;
			private set;
		}
		public uint id {
			get;
			private set;
		}
	} // class UserReceivedMessage

	public sealed class MasterInfo
	: Serializable
	{
		public MasterInfo() {
			this.masterNickname = string.Empty;
			this.masterId = 0;
		}
		
		public string masterNickname {
			get;
			set;
		}
		public uint masterId {
			get;
			set;
		}
		
		public void GetObjectData( SerializationInfo info ) {
			// masterNickname is written first as a wide string, then masterId.
			info.AddValue( (Expression<Func<string>>)(()=>this.masterNickname), StringType.WIDE );
			info.AddValue( (Expression<Func<uint>>)(()=>this.masterId) );
		}
	} // class MasterInfo
	#endregion
	
	#region ServiceInfo
	internal sealed class ServiceInfo
	: Serializable
	{
		/// <summary>
		/// The parameterless form defaults to ANONYMOUS and SEARCHING; deserialization then
		/// overwrites them.
		/// </summary>
		public ServiceInfo()
		: this( ServiceType.ANONYMOUS, ServiceUserState.SEARCHING ) {
		}
		public ServiceInfo( ServiceType type, ServiceUserState state ) {
			this.serviceType = type;
			this.serviceState = state;
		}
		
		public void GetObjectData( SerializationInfo info ) {
			info.AddValue( (Expression<Func<ServiceType>>)(()=>this.serviceType) );
			info.AddValue( (Expression<Func<ServiceUserState>>)(()=>this.serviceState) );
		}
		
		public ServiceType serviceType {
			get;
			private set;
		}
		public ServiceUserState serviceState {
			get;
			private set;
		}
	} // class ServiceInfo
	#endregion // ServiceInfo
	
	#region DroppedInfo
	/// <summary>
	/// Describes a dropped command: its type, its full length, an index, the reason, and at most
	/// the first 8 bytes of its content as a preview.
	/// </summary>
	public sealed class DroppedInfo
	: Serializable
	{
		private const ushort MAX_DROP_PREVIEW_PACKET = 8;
		
		public DroppedInfo()
		: this( 0, 0, 0, null, 0 )
		{
		}
		/// <summary>
		/// Takes type, length and content bytes straight from the command, so only contentLength
		/// decides how much of contentData is eligible for the preview.
		/// </summary>
		public DroppedInfo( Command command, uint index, DropReason reason )
		: this( command.type, command.contentLength, index, command.contentData, reason )
		{
		}
		/// <summary>
		/// The default constructor passes a null buffer with length 0, which skips Write entirely.
		/// </summary>
		public DroppedInfo( byte command, ushort length, uint index, byte[] buffer, DropReason reason ) {
			this.command= command;
			this.length = length;
			this.index = index;
			this.reason = reason;
			
			this.content = new MemoryStream();
			if( 0 < length ) {
				// The preview is capped. For example, a 300-byte command keeps only its first 8
				// bytes, while length still records 300.
				ushort previewLength = Math.Min( length, MAX_DROP_PREVIEW_PACKET );
				this.content.Write( buffer, 0, previewLength );
			}
		}
		
		public void GetObjectData( SerializationInfo info ) {
			info.AddValue( (Expression<Func<byte>>)(()=>this.command) );
			info.AddValue( (Expression<Func<ushort>>)(()=>this.length) );
			info.AddValue( (Expression<Func<uint>>)(()=>this.index) );
			info.AddValue( (Expression<Func<DropReason>>)(()=>this.reason) );
			// content is written as a whole stream after the fixed-size fields.
			info.AddValue( (Expression<Func<MemoryStream>>)(()=>this.content) );
		}
		
		public byte command {
			get;
			private set;
		}
		public ushort length {
			get;
			private set;
		}
		public uint index {
			get;
			private set;
		}
		public DropReason reason {
			get;
			private set;
		}
		public MemoryStream content {
			get;
			private set;
		}
	} // class DroppedInfo
	#endregion // DroppedInfo

	#region NetServiceInfo

	public sealed class ReplyCareerStatsContent
	: Serializable
	{

		/// <summary>
		/// data starts as an empty stream; its meaning is left to whoever reads the type field.
		/// </summary>
		public ReplyCareerStatsContent() {
			this.type = ReplyCareerStatsType.UNDEF;
			this.data  = new MemoryStream();
			this.gameName = string.Empty;
		}

		public void GetObjectData( SerializationInfo info ) {
			info.AddValue( (Expression<Func<ReplyCareerStatsType>>)(()=>this.type) );
			info.AddValue( (Expression<Func<MemoryStream>>)(()=>this.data) );
			// gameName is the only NARROW string among these payloads; the rest are written WIDE.
			info.AddValue( (Expression<Func<string>>)(()=>this.gameName), StringType.NARROW );
		}

		public ReplyCareerStatsType type {
			get;
			private set;
		}
		public MemoryStream data {
			get;
			private set;
		}
		public string gameName {
			get;
			private set;
		}
	} // ReplyCareerStatsContent

	#endregion // NetServiceInfo
	
	#region AnnounceInformation

	public sealed class AnnounceContent
	: Serializable
	{

		/// <summary>
		/// scopeParameter defaults to uint.MaxValue, while scope defaults to UNKNOWN.
		/// </summary>
		public AnnounceContent() {
			this.sender = string.Empty;
			this.scope = AnnounceScope.UNKNOWN;
			this.scopeParameter = uint.MaxValue;
			this.message = string.Empty;
			this.color = Color.YELLOW;
			this.style = AnnounceStyle.NORMAL;
		}

		/// <summary>
		/// Field order on the wire is sender, scope, scopeParameter, message, color, style.
		/// </summary>
		public void GetObjectData( SerializationInfo info ) {
			info.AddValue( (Expression<Func<string>>)(()=>this.sender), StringType.WIDE );
			info.AddValue( (Expression<Func<AnnounceScope>>)(()=>this.scope) );
			info.AddValue( (Expression<Func<uint>>)(()=>this.scopeParameter) );
			info.AddValue( (Expression<Func<string>>)(()=>this.message), StringType.WIDE );
			info.AddValue( (Expression<Func<Color>>)(()=>this.color) );
			info.AddValue( (Expression<Func<AnnounceStyle>>)(()=>this.style) );
		}

		public string sender {
			get;
			private set;
		}
		public AnnounceScope scope {
			get;
			private set;
		}
		public uint scopeParameter {
			get;
			private set;
		}
		public string message {
			get;
			private set;
		}
		public Color color {
			get;
			private set;
		}
		public AnnounceStyle style {
			get;
			private set;
		}
	}

	#endregion // AnnounceInformation
} // namespace Bralefen.Protocols
