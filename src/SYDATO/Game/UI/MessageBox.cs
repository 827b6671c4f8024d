/*
 * The modal dialog that UIControllerBase.OpenMessageBox creates: a caption, a body text, an icon
 * for the message type and up to two buttons (ok, cancel) in a child SubmitCancelPanel. That panel
 * routes Submit and Cancel to this box, and the box asks its controller to close it with Ok or
 * Cancel. CloseMessageBox then calls OnMessageBoxEvent and hides the box. A button without a text
 * is not offered, so its input is ignored.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SYDATO.Game.UI
{
    public class MessageBox : ScreenHandler
    {
        [Header("MessageBox specific")]
        [SerializeField]
        private TextMeshProUGUI contentLabel;
        [SerializeField]
        private TextMeshProUGUI okButtonLabel;
        [SerializeField]
        private TextMeshProUGUI cancelButtonLabel;
        [SerializeField]
        private Image typeIcon;
        /// <summary>
        /// One sprite per MessageType, in the order of the enum.
        /// </summary>
        [SerializeField]
        private Sprite[] typeIcons;

        /// <summary>
        /// A plain delegate field, since UIControllerBase invokes it when the box closes.
        /// </summary>
        public Action<MessageBox, MessageBoxEvent, bool> OnMessageBoxEvent;

        private bool hasOkButton;
        private bool hasCancelButton;

        public PanelHandlerBase Owner { get; set; }

        protected override void Awake()
        {
            // A box is only created to be shown at once, so its first Start must not hide it again.
            hideAtStart = false;
            base.Awake();
        }

        public void SetContent(string text)
        {
            if (contentLabel != null)
            {
                contentLabel.text = text;
            }
        }

        public void SetMessageType(MessageType type)
        {
            if (typeIcon != null)
            {
                Sprite icon = (typeIcons != null && (int)type < typeIcons.Length) ? typeIcons[(int)type] : null;
                typeIcon.sprite = icon;
                typeIcon.enabled = icon != null;
            }
        }

        public void SetOkButtonText(string text)
        {
            hasOkButton = !string.IsNullOrEmpty(text);
            FindButtonLabels();
            if (okButtonLabel != null)
            {
                okButtonLabel.text = text;
            }
        }

        public void SetCancelButtonText(string text)
        {
            hasCancelButton = !string.IsNullOrEmpty(text);
            FindButtonLabels();
            if (cancelButtonLabel != null)
            {
                cancelButtonLabel.text = text;
            }
        }

        public override void OnSubmit(BaseEventData evt)
        {
            base.OnSubmit(evt);
            if ((evt != null && evt.used) || !hasOkButton)
            {
                return;
            }

            Close(MessageBoxEvent.Ok);
            evt?.Use();
        }

        public override void OnCancel(BaseEventData evt)
        {
            base.OnCancel(evt);
            if ((evt != null && evt.used) || !hasCancelButton)
            {
                return;
            }

            Close(MessageBoxEvent.Cancel);
            evt?.Use();
        }

        private void Close(MessageBoxEvent closeEvt)
        {
            // The box belongs to the controller that opened it, which is normally the current one.
            UIControllerBase uiCtrl = UIControllerBase.Instance;
            if (uiCtrl == null || uiCtrl.CurrentMessageBox != this)
            {
                uiCtrl = GetComponentInParent<UIControllerBase>();
            }

            if (uiCtrl != null && uiCtrl.CurrentMessageBox == this)
            {
                uiCtrl.CloseMessageBox(closeEvt);
            }
        }

        /// <summary>
        /// Labels that are not assigned are taken from the ok (first) and cancel (second) child of
        /// the SubmitCancelPanel.
        /// </summary>
        private void FindButtonLabels()
        {
            if (okButtonLabel != null && cancelButtonLabel != null)
            {
                return;
            }

            SubmitCancelPanel navPanel = GetComponentInChildren<SubmitCancelPanel>(true);
            if (navPanel == null || navPanel.transform.childCount < 2)
            {
                return;
            }

            if (okButtonLabel == null)
            {
                okButtonLabel = navPanel.transform.GetChild(0).GetComponentInChildren<TextMeshProUGUI>(true);
            }

            if (cancelButtonLabel == null)
            {
                cancelButtonLabel = navPanel.transform.GetChild(1).GetComponentInChildren<TextMeshProUGUI>(true);
            }
        }
    }
}
