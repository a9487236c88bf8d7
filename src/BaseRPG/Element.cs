using UnityEngine;

namespace BaseRPG{
	//This enum lists all of the element types in the game.
	public enum Element{

		/// <summary>
		/// Members take implicit values from zero in order, so inserting or reordering entries
		/// changes the stored numbers of later elements.
		/// </summary>
		Normal,
		Fire,
		Water,
		Wind,
		Lightning,
		Earth,
		Light,
		Dark,
		Gravity,
		Ice,
		Nature,
		Poison,
		Time,
		Arcane

	};
}
