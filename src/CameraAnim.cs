/*
 * On start, switches the shared FightCameraCtrl instance to its skill background with 0.8, then
 * calls MoveAndLookAt on its transform with fixed vectors and 5.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class CameraAnim : MonoBehaviour
{
	void Start()
	{
        FightCameraCtrl ctrl = FightCameraCtrl.Instance;
        Transform tr = ctrl.transform;
        ctrl.ToSkillBG(0.8f);

        tr.MoveAndLookAt(new Vector3(1f, 1f, 1f), new Vector3(2f, 2f, 2f), 5);
	}


	void Update()
	{
	}
}
