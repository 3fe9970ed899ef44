/*
 * Shows one task title row in the dialog menu. UpdatePanel sets the title, a taller click area and
 * the task id, and a click on the title passes that id to the callback.
 */
using System;

using UnityEngine;

public class UIDialogTask : MonoBehaviour
{
	[SerializeField]
	private UILabel labTitle;	// 任务标题

	private int id;
	private Action<int> onClickTitle;

	public void UpdatePanel(int id, string title, Action<int> onClickTitle)
	{
		labTitle.text = title;

		BoxCollider collider = labTitle.GetComponent<BoxCollider>();
		NGUITools.UpdateWidgetCollider(collider, false);
		// Keeps the collider's X and Z size but sets Y to 200.
		collider.size = new Vector3(collider.size.x, 200, collider.size.z);	// 加大BoxCollider的Y值

		this.id = id;
		this.onClickTitle = onClickTitle;
	}

	private void Awake()
	{
		labTitle.autoResizeBoxCollider = false;	// 不改变BoxCollider的尺寸
		UIEventListener.Get(labTitle.gameObject).onClick = delegate(GameObject go)
		{
			if (onClickTitle != null)
			{
				onClickTitle(id);
			}
		};
	}

	private void OnDestroy()
	{
		onClickTitle = null;
	}
}
