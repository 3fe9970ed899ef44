using UnityEngine;

/// <summary>
/// Using it opens the creature picker; EndSelect hands the picked creature to UseMachine.
/// </summary>
public class ExpMachine : Item
{
	public float expScale = 2f;

	public override void ApplyUsingInPanel(int useAmount)
	{
		Panel_Backpack_SelectPanel.Instance.ShowSelectPokemonPanel(this.EndSelect);
	}

	/// <summary>
	/// Callback for the creature picker. Zeroes the count before calling UseMachine and returns
	/// that call's string.
	/// </summary>
	private string EndSelect(PokemonData pokeData, ICount icount)
	{
		icount.count = 0;
		bool used = false;
		return Panel_Backpack_SelectPanel.Instance.UseMachine(this, ref used);
	}
}
