/*
 * Stage item with a grade and an amount that defaults to one.
 */
using UnityEngine;

public class DropItemCtrl : StageItemBase {
    public int _grade;
    public int _amount = 1;
}
