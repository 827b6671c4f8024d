/*
 * Shows platform errors to the player one at a time as localized message boxes. Enqueue adds a
 * notification and tries to show it at once. ProcessQueue opens a box only when the queue is
 * non-empty, a UI controller exists and no box is open; Update retries it, so items wait while no
 * UI is present. When the player answers, RemoveFromQueue runs the matching Confirm or Cancel
 * action and clears the current box, after which the next Enqueue or Update shows the following
 * item. Clear closes any open box and drops every pending notification.
 */
using System.Collections.Generic;
using SYDATO.Game;
using SYDATO.Game.UI;
using SYDATO.Game.Localization;
using UnityEngine;

namespace Assets.Platforms.Dalvevio.Platform.Commons
{
    public class PlatformNotificationManager : IPlatformNotificationManager
    {
        /// <summary>
        /// This is non-null while a box is open. It is the gate that stops ProcessQueue from
        /// opening a second box, and it is what IsMessageShown reports.
        /// </summary>
        private MessageBox mCurrentMessageBox;
        /// <summary>
        /// The notification on screen, kept here so RemoveFromQueue can still run its actions after
        /// it has left the queue.
        /// </summary>
        private PlatformNotificationManager.Notification mCurrentNotification;
        private IPlatform mPlatform;
        private readonly Queue<PlatformNotificationManager.Notification> mNotifications = new Queue<PlatformNotificationManager.Notification>();

        public PlatformNotificationManager(IPlatform platform)
        {
            mPlatform = platform;
        }

        /// <summary>
        /// GameUI takes priority over LaunchUI. This returns null when neither instance exists, and
        /// ProcessQueue then leaves the queue untouched.
        /// </summary>
        private UIControllerBase GetUiController()
        {
            if (GameUI.Instance != null)
            {
                return GameUI.Instance;
            }
            else if (LaunchUI.Instance != null)
            {
                return LaunchUI.Instance;
            }
            return null;
        }

        public void Enqueue(PlatformError error, System.Action confirm, System.Action cancel)
        {
            mNotifications.Enqueue(new PlatformNotificationManager.Notification(error, confirm, cancel));
            Logging.Logger.Default.Info("Enqueued PlatformError " + error.ToString());
            // While a box is open the new notification just waits in the queue until the current
            // one closes and ProcessQueue runs again.
            if (mCurrentMessageBox == null)
            {
                this.ProcessQueue();
            }
        }

        private void RemoveFromQueue(MessageBox msgBox, MessageBoxEvent evt, bool willClose)
        {
            // Ok runs Confirm and Cancel runs Cancel, and any other event runs neither. Every
            // event that reaches here clears the current box, whatever willClose says.
            if (evt == MessageBoxEvent.Ok)
            {
                mCurrentNotification?.Confirm?.Invoke();
            }
            if (evt == MessageBoxEvent.Cancel)
            {
                mCurrentNotification?.Cancel?.Invoke();
            }

            this.OnNotificationDisposed();
        }

        private void ProcessQueue()
        {
            // All three conditions are checked before Dequeue, so a notification leaves the queue
            // only when it can be shown.
            if (mNotifications.Count > 0 && GetUiController() != null && mCurrentMessageBox == null)
            {
                PlatformNotificationManager.Notification notification = this.mNotifications.Dequeue();
                Logging.Logger.Default.Info("Dequeued PlatformError " + notification.Error.ToString());
                UIControllerBase uiController = GetUiController();
                string text = "";
                // A button label is filled in only when its action exists, so a notification with
                // a null Cancel gets an empty cancel text.
                string okText = (notification.Confirm == null) ? "" : SmartLocalization.LanguageManager.Instance.GetTextValue("TRC|GENERIC|Ok", true);
                string cancelText = (notification.Cancel == null) ? "" : SmartLocalization.LanguageManager.Instance.GetTextValue("TRC|GENERIC|Cancel", true);
                string header = SmartLocalization.LanguageManager.Instance.GetTextValue("TRC|GENERIC|MessageboxHeader", true);
                switch (notification.Error)
                {
                    case PlatformError.ControllerDisconnected:
                        text = SmartLocalization.LanguageManager.Instance.GetTextValue("TRC|PS4|ReconnectController", true);
                        // Any {*} in the localized text becomes the active user's name. With no
                        // active user the name is null, and Replace removes the placeholder.
                        text = text.Replace("{*}", mPlatform.ActiveUser?.Name);
                        break;
                    case PlatformError.StorageCorrupted:
                        text = SmartLocalization.LanguageManager.Instance.GetTextValue("TRC|GENERIC|DiskUnavailable", true);
                        break;
                    case PlatformError.StorageOutOfStorage:
                        text = SmartLocalization.LanguageManager.Instance.GetTextValue("TRC|GENERIC|DiskFull", true);
                        break;
                    // StorageCreationError shows the same DiskUnavailable text as
                    // StorageCorrupted, and SignOut below shares the NoUser text.
                    case PlatformError.StorageCreationError:
                        text = SmartLocalization.LanguageManager.Instance.GetTextValue("TRC|GENERIC|DiskUnavailable", true);
                        break;
                    case PlatformError.SavegameError:
                        text = SmartLocalization.LanguageManager.Instance.GetTextValue("TRC|GENERIC|SaveFailed", true);
                        break;
                    case PlatformError.LoadgameError:
                        text = SmartLocalization.LanguageManager.Instance.GetTextValue("TRC|GENERIC|SavegameCorrupted", true); 
                        break;
                    case PlatformError.SettingsCorrupted:
                        text = SmartLocalization.LanguageManager.Instance.GetTextValue("TRC|GENERIC|SettingsFileCorrupted", true);
                        break;
                    case PlatformError.NoUser:
                        text = SmartLocalization.LanguageManager.Instance.GetTextValue("TRC|XONE|NoUser", true);
                        break;
                    case PlatformError.SignOut:
                        text = SmartLocalization.LanguageManager.Instance.GetTextValue("TRC|XONE|NoUser", true);
                        break;
                    case PlatformError.DeleteError:
                        text = SmartLocalization.LanguageManager.Instance.GetTextValue(SYDATO.Game.Localization.TRCKeys.DeleteFailed, true);
                        break;
                    // An error with no case is shown by its enum name, without localization.
                    default:
                        text = notification.Error.ToString();
                        break;
                }
                // Recording the notification here lets RemoveFromQueue find its Confirm and Cancel
                // actions once the player answers.
                this.mCurrentNotification = notification;
                this.mCurrentMessageBox = uiController?.OpenMessageBox(header, text, okText, cancelText, MessageType.Info, RemoveFromQueue);
            }
        }

        private void OnNotificationDisposed()
        {
            Logging.Logger.Default.Info("Disposed PlatformError " + this.mCurrentNotification?.Error.ToString());
            // Clearing both fields reopens the gate in ProcessQueue. This method does not show the
            // next item itself; that waits for the next Enqueue or Update.
            this.mCurrentMessageBox = null;
            this.mCurrentNotification = null;
        }

        private class Notification
        {

            public readonly PlatformError Error;
            public readonly System.Action Confirm;
            public readonly System.Action Cancel;

            public Notification(PlatformError error, System.Action confirm, System.Action cancel)
            {
                Error = error;
                Confirm = confirm;
                Cancel = cancel;
            }
        }

        public void Clear()
        {
            Logging.Logger.Default.Info("Cleared PlatformError queue ");
            // The box is closed through UIControllerBase.Instance rather than GetUiController. The
            // state is then reset without running the current notification's actions, and queued
            // notifications are discarded along with their callbacks.
            if (UIControllerBase.Instance != null)
            {
                UIControllerBase.Instance.CloseMessageBox();
            }
            this.mCurrentMessageBox = null;
            this.mCurrentNotification = null;
            this.mNotifications.Clear();
        }

        public void Update()
        {
            this.ProcessQueue();
        }

        public bool IsMessageShown()
        {
            return this.mCurrentMessageBox != null;
        }
    }
}
