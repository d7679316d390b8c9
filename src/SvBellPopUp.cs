/*
 * Empty MonoBehaviour whose Start and Update hooks do nothing.
 */
using UnityEngine;

public class SvBellPopUp : MonoBehaviour {

	void Start () {}

	void Update () {}
}
