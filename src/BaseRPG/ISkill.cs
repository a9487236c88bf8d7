using UnityEngine;

namespace BaseRPG{
	/// <summary>
	/// Anything that can be presented as a skill: it has a name, a description and an icon.
	/// </summary>
	public interface ISkill{

		/// <summary>
		/// Implementers are shown by name, description and icon alone.
		/// </summary>
		string GetName();

		string GetDescription();

		Sprite GetIcon();

	}
}
