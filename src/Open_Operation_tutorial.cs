/*
 * In Awake, decides whether the operation tutorial should run and removes its own object in every
 * branch.
 */
using UnityEngine;

public class Open_Operation_tutorial : MonoBehaviour
{
	void Awake()
	{
		if(UISingleton<UIOperationTutorial>.Instance != null)
		{
			// The tutorial starts only in area WO_T1_H4_L2 when the current save slot has no data.
			// When it finishes, it destroys this object and opens the captured tip for the first
			// party member's clone; otherwise the tutorial panel is deleted.
			if (TransferManager.Instance.currGameArea == GameAreaType.WO_T1_H4_L2 && 
			    !DataManager.I.HasData(DataManager.I.currIndex))
			{
				UISingleton<UIOperationTutorial>.Instance.Begin(() => 
				{
					Destroy(this.gameObject);					

                    GameUIControl.Instance.LoadUINP(GameUIType.Panel_GetCeleMonsterData, (go) => {
                        go.GetComponent<UICapturedTip>().Open(CapturedTitle.GetANewPkm, DataManager.I.currData.GetPokemon(0).Clone(), null, false);
                    });
                }
				);
			}
			else
			{
				GameUIControl.Instance.DeletePanel(UISingleton<UIOperationTutorial>.Instance.gameObject);
				Destroy(this.gameObject);
			}
		}
		else
		{
			Destroy(this.gameObject);
		}
	}
}
