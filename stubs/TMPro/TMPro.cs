// Stand-in for TextMeshPro (TMPro): TMP_Text/TextMeshProUGUI keep their text, TMP_Dropdown its options and value; nothing is drawn.
using System;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        /// <summary>
        /// A plain field here, where TextMeshPro's text is a property.
        /// </summary>
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_Dropdown : DropdownBase<TMP_Dropdown.OptionData>
    {
        [Serializable]
        public class OptionData : DropdownOption
        {
        }
    }
}
