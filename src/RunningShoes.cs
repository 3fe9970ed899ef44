/*
 * Item subtype whose only own member is an empty constructor.
 */
using UnityEngine;
	public class RunningShoes : Item {
	
		public RunningShoes (){}

}
