/*
 * Plays the pickup or finish tip with its sound, then destroys its own object two seconds later,
 * so each tip made by PlayTaskTips removes itself.
 */
using DG.Tweening;

using UnityEngine;

// 接受任务或完成任务的动画效果
public class UIMissionTipAnim : MonoBehaviour
{
	[SerializeField]
	private GameObject pickup;

	[SerializeField]
	private GameObject finish;

	[SerializeField]
	private GameObject shade;

	public void Play(bool isPickUp)
	{
		if (isPickUp)
		{
			pickup.SetActive(true);
			ResourceMgr<AudioClip, AudioManager>.Instance.PlaySound(SoundType.TaskStart);
		}
		else
		{
			finish.SetActive(true);
			ResourceMgr<AudioClip, AudioManager>.Instance.PlaySound(SoundType.TaskEnd);
		}

		LogicHelper.WaitForSeconds(() =>
		{
			Destroy(gameObject);
		}, 2f);
	}
}
