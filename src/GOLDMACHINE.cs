/*
 * Using it opens the creature picker, and the picker's callback forwards this item to UseMachine.
 */
using Framework.RPGMap;
using UnityEngine;

public class GoldMachine : Item
{
	public float goldScale = 2f;

	public override void ApplyUsingInPanel(int useAmount)
	{
		Panel_Backpack_SelectPanel.Instance.ShowSelectPokemonPanel(this.EndSelect);
	}

	private string EndSelect(PokemonData pokeData, ICount icount)
	{
		// Sets the supplied count to zero before the machine is applied.
		icount.count = 0;
		bool used = false;
		return Panel_Backpack_SelectPanel.Instance.UseMachine(this, ref used);
	}
}
