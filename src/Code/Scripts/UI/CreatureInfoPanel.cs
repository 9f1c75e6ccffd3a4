/*
 * Shows one creature's stats in three text fields: SetCreatureData writes the name, a multi-line
 * stat block and a damage-type line, and tints that line with the colour the UI manager picks for
 * the creature's attack element. Nothing refreshes later, so the panel keeps showing the last data
 * passed in.
 */
using TMPro;
using UnityEngine;

public class CreatureInfoPanel : MonoBehaviour {
    private CreatureData creature;

    public TextMeshProUGUI description;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI damageTypeText;

    public CreatureInfoPanel() {
    }

    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    public void SetCreatureData(CreatureData data) {
        creature = data;
        nameText.text = creature.Name;
        // Resistances are listed in fire, water, electric, toxic order, each wrapped in a
        // TextMeshPro rich-text colour tag.
        description.text = string.Format("Difficulty: {0}\r\nDamage: {1}\r\nDefense: {2}\r\nSpeed: {3}\r\nResists: <color=red>{4}</color> / <color=blue>{5}</color> / <color=yellow>{6}</color> / <color=green>{7}</color> \r\n",
            creature.BaseDifficulty, creature.BaseDamage, creature.BaseDefense, creature.BaseSpeed,
            creature.BaseFireResist, creature.BaseWaterResist, creature.BaseElectricResist, creature.BaseToxicResist,
            creature.AttackElement.ToString());
        damageTypeText.text = string.Format("Damage Type: {0}", creature.AttackElement.ToString());
        damageTypeText.color = ApplicationManager.instance.gameManager.uiManager.GetColorForElement(creature.AttackElement);
    }
}
