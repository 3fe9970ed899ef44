/*
 * Sends the player to a fixed fast-travel point on a fire-area map when the button is pressed. The
 * panel hides at once, and when travel completes, control is restored and the panel is deleted.
 */
using UnityEngine;

public class Panel_ToChallenge : MonoBehaviour {
    public GameObject btnGoto;

    void Awake()
    {
        UIEventListener.Get(btnGoto).onClick = HandleBtnGoto;
    }

    void HandleBtnGoto(GameObject go)
    {
        FastTravelPoint point = new FastTravelPoint();
        point.mapArea = MapAreaType.TM_Fire;
        point.gameArea = GameAreaType.FI_T1;
        point.roleDir = RoleDir.down;
        point.x = 135;
        point.y = 56;

        gameObject.SetActive(false);
        MapManager.Instance.FastTravel(point,(delegate
        {
            GameUIControl.Instance.AllowControl();
            GameUIControl.Instance.DeletePanel(gameObject);
        }), null);
    }
}
