using SYDATO.Game.Logic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using TMPro;

namespace SYDATO.Game.UI
{
    /// <summary>
    /// An extension of PanelHandlerBase that provides references and support
    /// for the RageBonus HUD panel.
    /// </summary>
    public class RageBonusPanel : PanelHandlerBase
    {
        [SerializeField]
        private ProgressBarHandler neighborRageBar;
        [SerializeField]
        private TextMeshProUGUI bonusCountLabel;

        protected override void Awake()
        {
            base.Awake();

            if (neighborRageBar == null)
            {
                neighborRageBar = GetComponentInChildren<ProgressBarHandler>();
            }
        }

        public void SetBonusCount(int newCount)
        {
            bonusCountLabel.text = newCount.ToString();
        }
    }
}
