using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Has no state or behaviour, and Start does nothing.
/// </summary>
public class CharacterManager : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
	}
}
