/*
 * Raises fruit land humidity by 1000 when used from the backpack. Null land data closes the
 * backpack and opens a dialog, and a locked land only shows a tip. Otherwise a waiting tip appears
 * and FruitLandMgr.OnUpdate runs. Its callback hides the tip and then, without a network error,
 * adds humidity and refreshes the backpack if it is open.
 */
using System;
using UnityEngine;
	/// <summary>
	/// 超级湿润度药品.
	/// 效果：湿润度增加1000
	/// </summary>
	public class SpringWater : Item
	{
		public SpringWater(){}


		/// <summary>
		/// 使用时的回调方法。
		/// </summary>
		/// <param name="useAmount">使用时的道具使用个数。</param>
		public override void ApplyUsingInPanel(int useAmount)
		{
            FruitLandData landData;
            FruitLandMgr.FindFruitLandData(out landData);
            if (landData == null)
            {
                GameUIControl.Instance.DeletePanel(GameUIType.Panel_Backpack);
                UISingleton<Panel_Money>.Instance.Show(false, 0f);
                Panel_Main.Instance.TryFolding(true);
                MonoSingleton<UIDialogMenu>.Instance.Open(6006, null);
                return;
            }
            if (!landData.unlocked)
            {
                MonoSingleton<GetAwardsManager>.Instance.SetMallTips(Localization.Get("k230"));
                return;
            }
            Action<bool> onUpdated = delegate(bool networkError)
            {
                GameUIControl.Instance.ShowTips(false, string.Empty);
				if (!networkError)
				{
                    // At 4000 or above nothing is added, so the highest result is 3999 plus 1000,
                    // e.g. 3500 becomes 4500.
                    if (landData.humidity >= 4000)
					{
                        MonoSingleton<GetAwardsManager>.Instance.SetMallTips(Localization.Get("k251"));
						return;
					}
                    landData.humidity += 1000;
					if (Panel_Backpack.Instance != null)
					{
						Panel_Backpack.Instance.Refresh(1);
					}
				}
			};
            // The tip is shown before the request so the callback's ShowTips(false) can hide it on
            // both the error and the success path.
            GameUIControl.Instance.ShowTips(true, Localization.Get("k900024"));
            FruitLandMgr.OnUpdate(onUpdated);
		}
    	}
