using UnityEngine;
	/// <summary>
	/// 时之沙漏
	/// </summary>
	public class TimeHourglass : Item
	{
		public TimeHourglass() {}
    }
