	/// <summary>
	/// Using the item opens the pokemon selection panel with EndSelect as its callback. EndSelect
	/// sets the supplied count to zero and passes this item to UseMachine, returning UseMachine's
	/// string.
	/// </summary>
	public class StruggleMachine : Item
	{
		/// <summary>
		/// 给予精力时精力增加总数的Scale
		/// </summary>
		public float struggleScale  = 2.0f;

		public StruggleMachine(){}
		
		public override void ApplyUsingInPanel(int useAmount)
		{
			Panel_Backpack_SelectPanel.Instance.ShowSelectPokemonPanel(EndSelect);
		}

        private string EndSelect(PokemonData pokeData,ICount icount)
        {
			icount.count = 0;
			bool used = false;
			return Panel_Backpack_SelectPanel.Instance.UseMachine(this, ref used);
		}
	}
