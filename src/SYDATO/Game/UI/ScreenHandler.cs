/*
 * A full-screen panel that UIControllerBase opens and closes through ShowScreenInternal and
 * HideScreenInternal. After hiding, the controller destroys it unless NeverDestroyAfterHide is set.
 * A blocking screen pauses a running level while it is open.
 */
using UnityEngine;

namespace SYDATO.Game.UI
{
    public class ScreenHandler : PanelHandlerBase
    {
        [Header("Screen specific")]
        [SerializeField]
        private bool neverDestroyAfterHide = false;
        [SerializeField]
        private bool isBlocking = true;

        public bool NeverDestroyAfterHide => neverDestroyAfterHide;

        public virtual bool IsBlocking => isBlocking;
    }
}
