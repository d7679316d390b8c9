/*
 * A BaseCtrl subclass that adds no members of its own.
 */
using UnityEngine;
using PROTOCOL;

public class Popup : BaseCtrl
{
}
