/// <summary>
/// 星沙
/// 取得星沙
/// </summary>
using VelreVik;

/// <summary>
/// Item pickup mission. Each PickItem parameter adds a step after the award is shown. Whenever the
/// state is at or after Completed, a confirmation box is shown, and its callback restores control.
/// </summary>
public class Mission_M_68_1 : Mission
{
    public override void HandleParam(MissionParam mp)
    {
        // A parameter that is not a PickItem adds no step, but the state check below still runs.
        PickItem pi = mp as PickItem;
        if (pi != null)
        {
            Item item = MonoSingleton<ItemManager>.Instance.GetItem(pi.item_hashId);
            if (item != null)
            {
                // Shows a single award with the item's icon and name before AddStep.
                MonoSingleton<GetAwardsManager>.Instance.SetAwardsItem(1, item.database.icon, item.GetName());
                AddStep();
            }
            else
            {
                // An unknown item hash gives only a warning and adds no step.
                UnityEngine.Debug.LogWarning("参数有误");
            }
        }

        // The check comes after AddStep, so a state change made by that step is seen in this same
        // call.
        if (state >= State.Completed)
        {
            GameUIControl.Instance.NotAllowControl();
            UISingleton<UIConfirmationBox>.Instance.Show(
                Localization.Get("k130019"), Procedure01);
        }
    }
    private void Procedure01()
    {
        GameUIControl.Instance.AllowControl();
        SetState(Mission.State.Completed);
    }
}
