/*
 * Unity component that only holds a fish's kind, SID, bonus flag and state in public fields.
 */
using UnityEngine;

namespace WelbeBex
{
	public class FishIdentifier : MonoBehaviour {
		public FishBase.enumFishKind fishKind;
		public int SID;
		public bool isBonus;
		public FishBase.enumFishState fishState;
	}
}
