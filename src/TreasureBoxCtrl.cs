/*
 * A treasure box is a DropItemCtrl with no added behavior.
 */
using UnityEngine;

public class TreasureBoxCtrl : DropItemCtrl
{
	//NOTHING
}
