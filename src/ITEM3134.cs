/*
 * An Item subclass with no members; its behavior comes wholly from Item.
 */
using Framework.RPGMap;
using UnityEngine;
using UnityEngine.UI;

public class Item3134 : Item
{
}
