	/// <summary>
	/// 潜水器的道具类型
	/// </summary>
	public class Submersible : Item
    {
		public Submersible(){}
	}
