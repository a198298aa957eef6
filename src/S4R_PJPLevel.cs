using Bralefen.Serialization;

public class S4R_PJPLevel : Serializable
{
	public int	m_iBet;
	public int	m_iPercent;
	
	/// <summary>
	/// Values are added in this order: bet, then percent.
	/// </summary>
	public void GetObjectData(Bralefen.Serialization.SerializationInfo info){
		info.AddValue<int>(() => m_iBet );
		info.AddValue<int>(() => m_iPercent );
	}//end function GetObjectData
}//end class S4R_PJPLevel
