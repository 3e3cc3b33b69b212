// Stand-in for TextMeshPro (TMPro): text, input field and dropdown controls. Not TextMeshPro's code:
// they hold their state and raise their events; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text { get; set; } = "";

        public bool richText { get; set; } = true;
    }

    public class TMP_InputField : Selectable
    {
        string current = "";

        public string text
        {
            get => current;
            set => Change(ref current, value, onValueChanged);
        }

        public UnityEvent<string> onValueChanged { get; } = new UnityEvent<string>();
    }

    public class TMP_Dropdown : Selectable
    {
        int current;

        public class OptionData
        {
            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }
        }

        public List<OptionData> options { get; } = new List<OptionData>();

        /// <summary>
        /// Kept within the options.
        /// </summary>
        public int value
        {
            get => current;
            set => Change(ref current, Math.Max(0, Math.Min(value, options.Count - 1)), onValueChanged);
        }

        public UnityEvent<int> onValueChanged { get; } = new UnityEvent<int>();
    }
}
