using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Shows text in the child object named AgentOutput.
/// </summary>
public class AgentPanel : MonoBehaviour
{

    TextMeshProUGUI AgentOutput;

    // Start is called before the first frame update
    void Start()
    {
        // Requires a child named exactly AgentOutput; SetText relies on this having run.
        AgentOutput = transform.Find("AgentOutput").GetComponent<TextMeshProUGUI>();
    }

    public void SetText(string text) 
    {
        AgentOutput.text = text;
    }

}
