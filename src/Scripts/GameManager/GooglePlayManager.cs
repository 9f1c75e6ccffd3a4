using UnityEngine;

/// <summary>
/// Has no fields, and its Start does nothing, so attaching it changes no behaviour.
/// </summary>
public class GooglePlayManager : MonoBehaviour
{
  // Start is called before the first frame update
    void Start()
    {
    }
}
