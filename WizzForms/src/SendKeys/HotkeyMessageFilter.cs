/*
 * Intercepts window messages before dispatch to handle global hotkeys. A WM_HOTKEY message can end
 * a pending wait for a user key. Otherwise its hotkey ID in WParam selects an event topic to fire
 * on the shared work item. A custom start message registers a temporary hotkey and sets the static
 * WaitForHotkey and HotkeyString, so other code can see that a wait is in progress.
 * UnregisterHotkey releases the waiting key-press signal, disposes the registration and clears
 * that state.
 */
using CustomHotkey;
using DalviVia.Configuration.WizzForms;
using DalviVia.UI.Notifications;
using DalviVia.WF.Logging;
using Microsoft.Practices.CompositeUI.EventBroker;
using System;
using System.Windows.Forms;
using WizzForms.Controls;
using WizzForms.SendKeys.Expressions;

namespace WizzForms.SendKeys
{
    internal class HotkeyMessageFilter : IMessageFilter
    {
        #region Fields

        private const int WM_HOTKEY = 0x0312;
        /// <summary>
        /// Application-defined message just above WM_USER (0x0400) that begins a wait; its WParam
        /// and LParam are passed to the Hotkey constructor.
        /// </summary>
        private const int WM_HOTKEYSTART = 0x0401;

        /// <summary>
        /// IDs compared against the WParam of WM_HOTKEY to choose which event topic to fire.
        /// </summary>
        private const int HOTKEY_TWAIN_CHANGE = 5000;
        private const int HOTKEY_SAVE_IMAGE = 5001;
        private const int HOTKEY_CREDIT_CARD_PREV_SCAN = 5002;
        private const int HOTKEY_CREDIT_CARD_EMPTY = 5003;
        private const int HOTKEY_SAVE_IMAGE_DIALOG = 5004;

        /// <summary>
        /// Modifier value passed when registering the temporary wait hotkey.
        /// </summary>
        private const int WAIT_HOTKEY_MODIFIERS = 0xA000;

        #endregion

        #region Properties
        private RegisterHotKeyClass RegisteredHotkey { get; set; }

        /// <summary>
        /// Static, so this state is shared across all filter instances; each constructor call
        /// resets it to false.
        /// </summary>
        public static bool WaitForHotkey { get; private set; }
        public static string HotkeyString { get; private set; }
        #endregion

        public HotkeyMessageFilter()
        {
            WaitForHotkey = false;
        }
        /// <summary>
        /// Returning true consumes the message so it is not dispatched further, while returning
        /// false lets it pass on.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_HOTKEY:
                    {
                        var wi = WorkItem._wi;
                        // Without a work item no event can be fired, so the error is logged and
                        // the message is left to normal dispatch.
                        if (wi == null)
                        {
                            GlobalLogger.Instance.Error("Hot Key Error: no wi");
                            return false;
                        }

                        // While a wait is active, any hotkey press ends it regardless of its ID,
                        // before the ID checks below run.
                        if (WaitForHotkey)
                        {
                            UnregisterHotkey();
                            return true;
                        }

                        if (m.WParam.ToInt32() == HOTKEY_TWAIN_CHANGE)
                        {
                            // Unlike the other topics, this one is fired with the ScanTT800 work
                            // item as the publication origin rather than wi.
                            wi.EventTopics["event://EnableTwainChanged"].Fire(this, EventArgs.Empty, Commands.ScanTT800._wi, PublicationScope.Descendants);
                        }
                        else if (m.WParam.ToInt32() == HOTKEY_SAVE_IMAGE)
                        {
                            wi.EventTopics["event://MmmSaveImage"].Fire(this, EventArgs.Empty, wi, PublicationScope.Descendants);
                        }
                        else if (m.WParam.ToInt32() == HOTKEY_CREDIT_CARD_PREV_SCAN && ExternalConfig.EnableCreditCardInterface)
                        {
                            // The prefill type is passed as the sender argument, so handlers
                            // receive PrevScan or Empty there instead of this filter.
                            wi.EventTopics["event://CreditCardWindow"].Fire(PreFillingType.PrevScan, EventArgs.Empty, wi, PublicationScope.Descendants);
                        }
                        else if (m.WParam.ToInt32() == HOTKEY_CREDIT_CARD_EMPTY && ExternalConfig.EnableCreditCardInterface)
                        {
                            wi.EventTopics["event://CreditCardWindow"].Fire(PreFillingType.Empty, EventArgs.Empty, wi, PublicationScope.Descendants);
                        }
                        else if (m.WParam.ToInt32() == HOTKEY_SAVE_IMAGE_DIALOG)
                        {
                            wi.EventTopics["event://SaveImageDialog"].Fire(this, EventArgs.Empty, wi, PublicationScope.Descendants);
                        }
                        else
                        {
                            UnregisterHotkey();
                        }
                        return true;
                    }

                case WM_HOTKEYSTART:
                    {
                        // A new registration object is created for each wait.
                        RegisteredHotkey = new RegisterHotKeyClass();
                        Hotkey hk = new Hotkey((int)m.WParam, (int)m.LParam);
                        GlobalLogger.Instance.Info("Wait for hot key: " + hk.String);

                        // A hotkey whose string is None is not registered, and the message is left
                        // unconsumed.
                        if (hk.String == "None")
                            return false;

                        NotificationManager.Instance.NotifyWarn("Waiting for key press (" + hk.String + ")", "");
                        // When RegisterHotkey returns 0, the wait still proceeds for a reserved
                        // key; any other key is unregistered and the message is left unconsumed.
                        if (RegisteredHotkey.RegisterHotkey(IntPtr.Zero, WAIT_HOTKEY_MODIFIERS, hk, null) == 0)
                        {
                            if (!hk.IsReserved())
                            {
                                UnregisterHotkey();
                                return false;
                            }
                        }

                        WaitForHotkey = true;
                        HotkeyString = hk.String;
                        return true;
                    }

                default:
                    return false;
            }
        }

        /// <summary>
        /// Called both when a wait ends and when a hotkey arrives with an ID not matched above.
        /// </summary>
        private void UnregisterHotkey()
        {
            // make sure thread is free in case it waits for another key pressed
            WaitForKeyPressDelayExpression.WaitingForKeyPress.Set();

            // The null-conditional covers a filter that never received a start message, so no
            // registration exists.
            RegisteredHotkey?.Dispose();
            WaitForHotkey = false;
            HotkeyString = string.Empty;
        }
    }
}
