/*
 * Holds names in two parallel lists kept in ascending order of their sort numbers. Each name sits
 * at the same index as its number, and lookups run in either direction.
 */
using UnityEngine;
using System.Collections.Generic;

public class listMenu {
	List<string> Name = new List<string> ();
	List<int> Sort = new List<int>();

	public listMenu(){}

	public listMenu(string _name,int _pos) {
		Name.Add (_name);
		Sort.Add (_pos);
	}

	/// <summary>
	/// Inserts before the first entry with a strictly larger number, so equal numbers keep the
	/// order in which they were added. With sorts [1,3], adding 2 shifts to [1,3,3] and then writes
	/// index 1, which gives [1,2,3].
	/// </summary>
	public void Add(string name,int sortNumber) {

		bool check = false;
		int countNumber = Sort.Count;

		if (Sort.Count == 0) {
			Name.Add (name);
			Sort.Add (sortNumber);
		} else {
			
			for (int i = 0; i < countNumber; i++) {

				if (sortNumber < Sort [i]) {

					SortListShiftRight (i);
					NameListShiftRight (i);

					Sort [i] = sortNumber;
					Name [i] = name;

					check = true;
					break;
				}
			}

			if (!check) {
				Name.Add (name);
				Sort.Add (sortNumber);
			}
		}
	}
	public int lenght() {
		if (Name.Count == Sort.Count) {
			return Name.Count;
		} else {
			Debug.Log ("Length not mach");
		}
		// Also returned for a length mismatch, which the logged message reports.
		return 0;
	}

	public int getPos(string name) {
		for (int i = 0; i < Name.Count; i++) {
			if (name == Name [i]) {
				return Sort [i];
			}
		}
		Debug.Log ("not find");
		// A missing name returns 0, the same value as a real sort number of 0.
		return 0;
	}

	/// <summary>
	/// pos is a list index, not a sort number; an index past the end returns the string "not find".
	/// </summary>
	public string getNameByPos(int pos) {
		if (pos < Name.Count && Name [pos] != null) {
			return Name [pos];
		}
		return "not find";
	}

	public void show() {
		for (int i = 0; i < Name.Count; i++) {
			Debug.Log (Name [i]);
		}
	}

	/// <summary>
	/// Copies the last item to the end, then moves each item one step right down to index i,
	/// leaving i free to overwrite; the list must not be empty.
	/// </summary>
	public void SortListShiftRight(int i) {

		Sort.Add (Sort [Sort.Count - 1]);
		for (int j = Sort.Count - 1;j > i;j--) {
			Sort [j] = Sort [j - 1];
		}
	}
	public void NameListShiftRight(int i) {

		Name.Add(Name[Name.Count - 1]);
		for (int j = Name.Count - 1;j>i;j--) {
			Name [j] = Name [j - 1];
		}
	}

}
