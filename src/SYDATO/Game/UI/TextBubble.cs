using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using TMPro;

namespace SYDATO.Game.UI
{
    /// <summary>
    /// A UI bubble which concentrates around the provision of a TextMeshPro
    /// text component into the BubbleHandler botton.
    /// 
    /// This is useful for communicating gameplay information to the player.
    /// </summary>
    public class TextBubble : BubbleHandler
    {
        [Space, SerializeField]
        private TextMeshProUGUI textField;

        [SerializeField]
        private bool emptyOnStart = true;

        //------------

        protected override void Awake()
        {
            base.Awake();

            if (emptyOnStart && (textField != null))
            {
                textField.text = string.Empty;
            }            
        }

        public void SetText(string text)
        {
            if (textField != null)
            {
                textField.text = text;
            }
        }
    }
}
