using DG.Tweening;
using UnityEngine;

/// <summary>
/// The battle camera: it frames the fight scene, and for a skill's close-up glides in front of the
/// skill background (skillBG), offset along z.
/// </summary>
public class FightCameraCtrl : MonoSingleton<FightCameraCtrl>
{
    public Transform skillBG;
    public float skillBGDistance = 10f;

    public bool atSkillBG { get; private set; }

    /// <summary>Glides onto the skill background in time seconds.</summary>
    public void ToSkillBG(float time)
    {
        atSkillBG = true;
        transform.DOMove(skillBG.position + new Vector3(0f, 0f, -skillBGDistance), time);
    }
}
