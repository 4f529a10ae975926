/*
 * Drop item subtype with no fields or behaviour of its own.
 */
using UnityEngine;

public class GunnyBagCtrl : DropItemCtrl { }
