using UnityEngine;
using System.Collections.Generic;
public class btngan : MonoBehaviour {
    [SerializeField]
   private List<GameObject> btnss=new List<GameObject>();
	// Use this for initialization
	void Start () {
		// Gift ID comes from list position: btnss[0] reads key "1000", btnss[3] reads "1003".
		// Reordering the list changes which key each button reads.
		for (int i = 0; i < btnss.Count; i++)
		{
			HideMarkIfChosen(btnss[i],1000+i);
		}
	}
	/// <summary>
	/// 选择过哪个就隐藏
	/// </summary>
	/// <param name="btn"></param>
	/// <param name="giftId"></param>
	void HideMarkIfChosen(GameObject btn,int giftId)
	{
		// Any non-zero stored value hides the "gantanhao" marker. A missing key defaults to 0 and
		// leaves it shown.
		int chosen=PlayerPrefs.GetInt(giftId.ToString(),0);
        if (chosen != 0)
        {
            btn.transform.Find("gantanhao").gameObject.SetActive(false);
        }
	}
	
}
