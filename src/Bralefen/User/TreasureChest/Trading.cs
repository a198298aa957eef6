using System;

using Bralefen.Serialization;

namespace Bralefen.User.TreasureChest
{
	/// <summary>
	/// 교환 가능한 보물상자의 정보를 나타낸다.
	/// </summary>
    /// <remarks>
    /// Web(SyncTreasureChestState)에서 받은 데이터를 저장하기 위해 사용된다.
    /// 아머멘토에서 사용됨.
    /// </remarks>
    public class Trading : Serializable
    {
		/// <summary>
		/// 초기화.
		/// </summary>
        public Trading()
        {
            tradingIndex = 0;
            chestIndex = 0;
            chestKind = 0;
            price = 0;
            isLightening = false;
            sellerNickname = string.Empty;
            deadline = DateTime.MinValue;
        }

		/// <summary>
		/// 교환품의 인덱스.
		/// </summary>
        public uint tradingIndex { get; set; }

		/// <summary>
		/// 보물상자의 인덱스
		/// </summary>
        public uint chestIndex { get; set; }

		/// <summary>
		/// 보물상자의 종류.
		/// </summary>
        public byte chestKind { get; set; }

		/// <summary>
		/// 금화 가격.
		/// </summary>
        public uint price { get; set; }

		/// <summary>
		/// 보물상자 확률업.
		/// </summary>
        public bool isLightening { get; set; }

		/// <summary>
		/// 판매자 닉네임.
		/// </summary>
        public string sellerNickname { get; set; }

		/// <summary>
		/// 판매 기간.
		/// </summary>
        public DateTime deadline { get; set; }

        #region ISerializable
        /// <summary>
        /// Fields are written in this fixed order, which is the wire layout; reordering, inserting
        /// or dropping a line changes every offset after it, so the other end must change in the
        /// same way.
        /// </summary>
        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue(() => tradingIndex);
            info.AddValue(() => chestIndex);
            info.AddValue(() => chestKind);
            info.AddValue(() => price);
            info.AddValue(() => isLightening);
            // The seller nickname goes out as a wide string, so the other end must read it with
            // the same string width or the fields after it shift.
            info.AddValue(() => sellerNickname, StringType.WIDE);
            // The deadline stays DateTime.MinValue when it was never set, so a default-built offer
            // still writes a value here.
            info.AddValue(() => deadline);
        }
        #endregion // ISerializable
    }

	/// <summary>
	/// 보물상자 처리 결과.
	/// </summary>
	/// <remarks>
	/// 서버로부터 받은 데이터를 저장하기 위해 사용된다.
	/// 마이홈정원, 아머멘토에서 사용됨.
	/// </remarks>
    public class TreasureChestOperationAck : Serializable
    {
		/// <summary>
		/// 초기화.
		/// </summary>
        public TreasureChestOperationAck()
        {
            chestIndex = 0;
            // UNDEF marks an ack whose result has not been filled in, so it is not mistaken for a
            // success.
            result = TreasureChestOperationAckType.UNDEF;
        }

		/// <summary>
		/// 대상 보물상자 번호.
		/// </summary>
        public uint chestIndex { get; set; }
		/// <summary>
		/// 처리 결과.
		/// </summary>
        public TreasureChestOperationAckType result { get; set; }

        #region ISerializable
        /// <summary>
        /// Chest index comes before the result code on the wire; keep this order in step with the
        /// other end.
        /// </summary>
        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue(() => chestIndex);
            info.AddValue(() => result);
        }
        #endregion // ISerializable
    }

	/// <summary>
	/// 보물상자 처리 결과 판단 클래스.
	/// </summary>
	/// <remarks>
	/// NetworkClientUI에서 에러 팝업 처리를 하려면 보물상자 에러코드를 따로 식별해야 한다.
	/// 현재 에러코드들은 접두어로 액션타입을 달고 있으므로 팝업에 액션타입을 같이 전달하는 역할을 한다.
	/// 마이홈정원, 아머멘토에서 사용됨.
	/// </remarks>
    public class TreasureChestErrorResult
    {
        /// <summary>
        /// Holds the action type next to the ack, because the error codes alone do not say which
        /// chest action failed.
        /// </summary>
        public TreasureChestErrorResult(TreasureChestActionType actionType, TreasureChestOperationAck operationAck) 
        {
            action = actionType;
            ack = operationAck;
        }

		/// <summary>
		/// 보물상자 행동 종류.
		/// </summary>
        public TreasureChestActionType action { get; private set; }

		/// <summary>
		/// 처리 결과.
		/// </summary>
        public TreasureChestOperationAck ack { get; private set; }
    }

	/// <summary>
	/// 보물상자 개봉으로 얻는 상품.
	/// </summary>
	/// <remarks>
	/// 서버로부터 받은 데이터를 저장하기 위해 사용된다.
	/// 마이홈정원, 아머멘토에서 사용됨.
	/// </remarks>
    public class TreasureChestPrize : Serializable
    {
		/// <summary>
		/// 초기화
		/// </summary>
        public TreasureChestPrize()
        {
            chestIndex = 0;
            itemName = string.Empty;
            amount = 0;
        }

		/// <summary>
		/// 보물상자 인덱스.
		/// </summary>
        public uint chestIndex { get; set; }
		/// <summary>
		/// 상품명.
		/// </summary>
		public string itemName { get; set; }
		/// <summary>
		/// 상품 갯수.
		/// </summary>
		public uint amount { get; set; }

        #region ISerializable
        /// <summary>
        /// Wire order is index, name, amount; the item name is a wide string.
        /// </summary>
        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue(() => chestIndex);
            info.AddValue(() => itemName, StringType.WIDE);
            info.AddValue(() => amount);
        }
        #endregion // ISerializable
    }

	/// <summary>
	/// 개인이 소유한 보물상자.
	/// </summary>
	/// <remarks>
	/// 서버로부터 받은 데이터를 저장하기 위해 사용된다.
	/// 마이홈정원, 아머멘토에서 사용됨.
	/// </remarks>
    public class TreasureChest : Serializable
    {
		/// <summary>
		/// 초기화.
		/// </summary>
        public TreasureChest()
        {
            index = 0;
            kind = TreasureChestKind.NONE;
            sellCost = 0;
            tradeTimes = 0;
            isUsed = false;
            isLightening = false;
            isOnTrading = false;
            source = string.Empty;
            endTime = DateTime.MinValue;
            gridDeadline = DateTime.MinValue;
            isExpired = false;
        }

		/// <summary>
		/// 보물상자 고유번호.
		/// </summary>
        public uint index { get; set; }

		/// <summary>
		/// 보물상자 종류.
		/// </summary>
        public TreasureChestKind kind { get; set; }

		/// <summary>
		/// 환전시 가격.
		/// </summary>
        public uint sellCost { get; set; }

		/// <summary>
		/// 판매 횟수.
		/// </summary>
        public byte tradeTimes { get; set; }

		/// <summary>
		/// 사용했는지의 여부.
		/// </summary>
        public bool isUsed { get; set; }

		/// <summary>
		/// 라이트닝 보물상자 여부.
		/// </summary>
        public bool isLightening { get; set; }

		/// <summary>
		/// 판매중 여부
		/// </summary>
        public bool isOnTrading { get; set; }

		/// <summary>
		/// 보물상자를 얻은 경로.
		/// </summary>
        public string source { get; set; }

		/// <summary>
		/// 종료 시점.
		/// </summary>
        public DateTime endTime { get; set; }

		/// <summary>
		/// 보관 마감일.
		/// </summary>
        public DateTime gridDeadline { get; set; }

		/// <summary>
		/// 만료되었는지 여부.
		/// </summary>
        public bool isExpired { get; set; }

        #region ISerializable
        /// <summary>
        /// Eleven fields in a fixed wire order; the source string is wide, and the two dates and
        /// the expired flag come after it, so a change to the string width shifts all three.
        /// </summary>
        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue(() => index);
            // The kind enum is written through AddValue, so the size of its underlying type is
            // part of the wire layout.
            info.AddValue(() => kind);
            info.AddValue(() => sellCost);
            // The trade count is a byte, so it can only hold 0 to 255.
            info.AddValue(() => tradeTimes);
            info.AddValue(() => isUsed);
            info.AddValue(() => isLightening);
            info.AddValue(() => isOnTrading);
            info.AddValue(() => source, StringType.WIDE);
            info.AddValue(() => endTime);
            info.AddValue(() => gridDeadline);
            info.AddValue(() => isExpired);
        }
        #endregion // ISerializable
    }

	/// <summary>
	/// 키 정보.
	/// </summary>
    public class ChestKey : Serializable
    {
		/// <summary>
		/// 초기화.
		/// </summary>
        public ChestKey()
        {
            kind = ChestKeyKind.NONE;
            amount = 0;
        }

		/// <summary>
		/// 키 종류.
		/// </summary>
        public ChestKeyKind kind { get; set; }

		/// <summary>
		/// 키 보유량.
		/// </summary>
        public uint amount { get; set; }

        #region ISerializable
        /// <summary>
        /// Kind before amount; the other end reads them in this order.
        /// </summary>
        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue(() => kind);
            info.AddValue(() => amount);
        }
        #endregion // ISerializable
    }

	/// <summary>
	/// 보물상자 처리 응답.
	/// </summary>
	/// <remarks>
	/// 마이홈정원, 아머멘토에서 사용됨.
	/// </remarks>
    public class TreasureChestResponse
    {
		/// <summary>
		/// 초기화.
		/// </summary>
        public TreasureChestResponse()
        {
            // Unlike the operation ack, the response defaults to SUCCESS with no prize, so a bare
            // response reads as a success.
            result = TreasureChestOperationAckType.SUCCESS;
            light = false;
            prize = null;
        }

		/// <summary>
		/// 초기화.
		/// </summary>
		/// <param name="result">결과 코드.</param>
        public TreasureChestResponse(TreasureChestOperationAckType result)
        {
            this.result = result;
            this.light = false;
            // There is no prize in this form; callers must check for null before they read one.
            this.prize = null;
        }

		/// <summary>
		/// 초기화.
		/// </summary>
		/// <param name="result">결과 코드.</param>
		/// <param name="prize">얻은 보상.</param>
		/// <param name="light">라이트닝 상자 여부.</param>
        public TreasureChestResponse(TreasureChestOperationAckType result, TreasureChestPrize prize, bool light)
        {
            this.result = result;
            this.prize = prize;
            this.light = light;
        }

		/// <summary>
		/// 처리 결과.
		/// </summary>
        public TreasureChestOperationAckType result { get; set; }
		/// <summary>
		/// W2C_OPEN_TREASURE_CHEST_ACK 응답 보상.
		/// </summary>
        public TreasureChestPrize prize { get; set; }
		/// <summary>
		/// 라이트 상자 여부.
		/// </summary>
        public bool light { get; set; }
    }

	/// <summary>
	/// 보물상자 갱신 정보.
	/// </summary>
    public class TreasureChestUpdate
    {
		/// <summary>
		/// 초기화.
		/// </summary>
        public TreasureChestUpdate()
        {
            index = 0;
            // uint.MaxValue marks an unset kind, while index 0 is the default index.
            kind = uint.MaxValue;
        }

		/// <summary>
		/// 초기화.
		/// </summary>
		/// <param name="index">보물상자 고유번호.</param>
		/// <param name="kind">보물상자 종류.</param>
        public TreasureChestUpdate(uint index, uint kind)
        {
            this.index = index;
            this.kind = kind;
        }

		/// <summary>
		/// 보물상자 고유번호.
		/// </summary>
        public uint index { get; set; }
		/// <summary>
		/// 보물상자 종류.
		/// </summary>
        public uint kind { get; set; }
    }
}
