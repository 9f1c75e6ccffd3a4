/*
 * Declares an empty component with no fields or behaviour.
 */
using TMPro;
using UnityEngine;

public class KeyCount : MonoBehaviour {

}
