/*
 * Keeps a button non-interactable for delay seconds after each enable. The timer resets on both
 * enable and disable.
 */
using UnityEngine;
using UnityEngine.UI;

public class DelayButtonInteractable : MonoBehaviour
{
    private Button btn;
    public float delay;

    private float timer;

    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
    }

    private void OnEnable()
    {
        btn = GetComponent<Button>();
        // A delay of 0 or less leaves the button usable at once. With a delay of 1.5 it turns on
        // during the first frame where at least 1.5 seconds have accumulated.
        btn.interactable = delay <= 0;
        timer = 0;
    }

    /// <summary>
    /// Disabling locks the button again so the next enable starts the wait from zero.
    /// </summary>
    private void OnDisable()
    {
        btn.interactable = false;
        timer = 0;
    }
    // Update is called once per frame
    void Update()
    {
        if (timer < delay) 
        {
            timer += Time.deltaTime;
            if (timer >= delay)
            {
                btn.interactable = true;
            }
        }
    }
}
