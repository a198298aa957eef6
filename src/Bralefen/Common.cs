/*
 * Defines four messages for encoding requests and results, each of which passes its properties to
 * SerializationInfo in GetObjectData. Request types are internal and result types are public. Each
 * parameterless constructor chains into the fullest constructor with default values (UNDEF,
 * NORMAL, false, string.Empty). Properties have private setters, so in the shown code only the
 * constructors set them. The sequence of AddValue calls in GetObjectData is the sequence in which
 * fields are added to info.
 */
using Bralefen.Serialization;
using Bralefen.Types;
using UnityEngine;

namespace Bralefen
{
	internal class EncodeRequest : Serializable
	{
		/// <summary>
		/// Chains to the two-argument constructor so that the defaults are kept in one place.
		/// </summary>
		public EncodeRequest() : this(EncodeMode.UNDEF, WebPageKind.NORMAL) { }

		public EncodeRequest(EncodeMode mode, WebPageKind kind)
		{
			this.mode = mode;
			this.kind = kind;
		}

		/// <summary>
		/// Serializableオブジェクトのデータを取得します
		/// </summary>
		/// <param name="info"></param>
		public void GetObjectData(SerializationInfo info)
		{
			// Mode is added before kind, and that call order is the field order that info
			// receives.
			info.AddValue(() => mode);
			info.AddValue(() => kind);
		}

		/// <summary>
		/// フレーム/バナー
		/// </summary>
		/// <value></value>
		public EncodeMode mode { get; private set; }

		/// <summary>
		/// 通常/直帰/直帰ジャンプ
		/// </summary>
		/// <value></value>
		public WebPageKind kind { get; private set; }
	}

	public class EncodeResult : Serializable
	{
		/// <summary>
		/// Both shorter constructors chain into the three-argument one, so a missing URL becomes
		/// string.Empty and not null.
		/// </summary>
		public EncodeResult() : this(UserQueryPageResult.UNDEF, WebPageKind.NORMAL, string.Empty) { }

		public EncodeResult(UserQueryPageResult result, WebPageKind kind) : this(result, kind, string.Empty) { }

		public EncodeResult(UserQueryPageResult result, WebPageKind kind, string webPageUrl)
		{
			this.result = result;
			this.kind = kind;
			this.webPageUrl = webPageUrl;
		}

		/// <summary>
		/// Serializableオブジェクトのデータを取得します
		/// </summary>
		/// <param name="info"></param>
		public void GetObjectData(SerializationInfo info)
		{
			info.AddValue(() => result);
			info.AddValue(() => kind);
			// The URL is passed with StringType.NARROW, while LcEncodeResult adds its code string
			// with no StringType argument, so the two strings reach info differently.
			info.AddValue(() => webPageUrl, StringType.NARROW);
		}

		/// <summary>
		/// 結果
		/// </summary>
		/// <value></value>
		public UserQueryPageResult result { get; private set; }

		/// <summary>
		/// 通常/直帰/直帰ジャンプ
		/// </summary>
		/// <value></value>
		public WebPageKind kind { get; private set; }

		/// <summary>
		/// WebURL
		/// </summary>
		/// <value></value>
		public string webPageUrl { get; private set; }
	}

	internal class LcEncodeRequest : Serializable
	{
		/// <summary>
		/// The defaults match EncodeRequest, plus isWebFrame set to false.
		/// </summary>
		public LcEncodeRequest() : this(EncodeMode.UNDEF, WebPageKind.NORMAL, false) { }

		public LcEncodeRequest(EncodeMode mode, WebPageKind kind, bool isWebFrame)
		{
			this.mode = mode;
			this.kind = kind;
			this.isWebFrame = isWebFrame;
		}

		/// <summary>
		/// Serializableオブジェクトのデータを取得します
		/// </summary>
		/// <param name="info"></param>
		public void GetObjectData(SerializationInfo info)
		{
			info.AddValue(() => mode);
			info.AddValue(() => kind);
			// isWebFrame is added third, after mode and kind.
			info.AddValue(() => isWebFrame);
		}

		/// <summary>
		/// フレーム/バナー
		/// </summary>
		/// <value></value>
		public EncodeMode mode { get; private set; }

		/// <summary>
		/// 通常/直帰/直帰ジャンプ
		/// </summary>
		/// <value></value>
		public WebPageKind kind { get; private set; }

		/// <summary>
		/// フレーム内か。
		/// </summary>
		/// <value></value>
		public bool isWebFrame { get; private set; }
	}

	public class LcEncodeResult : Serializable
	{
		/// <summary>
		/// 結果
		/// </summary>
		/// <value></value>
		public UserQueryLcEncodeResult result { get; private set; }

		/// <summary>
		/// 通常/直帰/直帰ジャンプ
		/// </summary>
		/// <value></value>
		public WebPageKind kind { get; private set; }

		/// <summary>
		/// フレーム内か。
		/// </summary>
		/// <value></value>
		public bool isWebFrame { get; private set; }

		/// <summary>
		/// コード
		/// </summary>
		/// <value></value>
		public string code { get; private set; }

		public LcEncodeResult() : this(UserQueryLcEncodeResult.UNDEF, WebPageKind.NORMAL, false, string.Empty)
		{
		}

		public LcEncodeResult(UserQueryLcEncodeResult result, WebPageKind kind, bool isWebFrame) : this(result, kind, isWebFrame, string.Empty)
		{
		}

		public LcEncodeResult(UserQueryLcEncodeResult result, WebPageKind kind, bool isWebFrame, string code)
		{
			this.result = result;
			this.kind = kind;
			// Here code is assigned before isWebFrame, but GetObjectData adds isWebFrame first;
			// the assignment order has no effect on what info receives.
			this.code = code;
			this.isWebFrame = isWebFrame;
		}

		/// <summary>
		/// Serializableオブジェクトのデータを取得します
		/// </summary>
		/// <param name="info"></param>
		public void GetObjectData(SerializationInfo info)
		{
			info.AddValue(() => result);
			info.AddValue(() => kind);
			info.AddValue(() => isWebFrame);
			// Code is added last and without a StringType argument.
			info.AddValue(() => code);
		}
	}
}
