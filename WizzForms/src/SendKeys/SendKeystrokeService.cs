using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DalviVia.Configuration.WizzForms;
using DalviVia.WF.Logging;
using SELVARIA.Shared;
using WindowFinder;
using WizzForms.Settings;
using WizzForms.SendKeys.Expressions;

namespace WizzForms.SendKeys
{
    /// <summary>
    /// Types scans into the program the user works in with WinForms SendKeys: the active profile
    /// (ApplicationSettings.KeystrokesFileName), each keystroke evaluated against the card and its
    /// expression applied, one key at a time (a remote session gets a pause after each key). It
    /// runs on the UI thread, as the program's card handler does.
    /// </summary>
    public class SendKeystrokeService : ISendKeystrokeService
    {
        /// <summary>
        /// The pause after each key while ExternalConfig.CheckRemoteInput is on: a remote desktop
        /// client drops keys that come faster.
        /// </summary>
        internal const int RemoteInputKeyDelay = 30;

        private readonly IKeystrokeRepository _repository;

        public SendKeystrokeService(IKeystrokeRepository repository)
        {
            _repository = repository;
        }

        /// <summary>
        /// A raw scan of at most ApplicationSettings.PassThroughScanMinimumTextLength characters is
        /// typed as it is. Otherwise the profile is typed; for a card that was not parsed
        /// (DataType DialogResult, or no card) only when the profile has the pass-through raw scan
        /// field, else PassThroughExcepion is thrown. Before typing, the window recorded for this
        /// scan (ExternalConfig.ActiveWindHWND) or the profile's window is activated.
        /// </summary>
        public void SendMix(string rawData, Card card)
        {
            ApplicationSettings settings = ApplicationSettings.Default;
            if (!string.IsNullOrEmpty(rawData) && rawData.Length <= settings.PassThroughScanMinimumTextLength)
            {
                GlobalLogger.Instance.Info("SendKeystrokeService: raw scan passed through");
                ActivateTarget(null);
                Type(Tokenize(rawData));
                return;
            }

            string fileName = settings.KeystrokesFileName;
            KeystrokeProfile profile = _repository.Get(fileName);
            if (profile == null)
            {
                throw new FileNotFoundException("The keystroke profile was not found.", fileName);
            }

            List<Keystroke> keystrokes = KeystrokeCollection.Find(profile.Keystrokes).ToList();
            bool parsed = card != null && card.DataType != TypeScan.DialogResult;
            if (!parsed && !keystrokes.Any(k => k is PassThroughRawScanKeystroke))
            {
                throw new PassThroughExcepion(rawData);
            }

            ActivateTarget(profile.WindowCaption);
            Type(keystrokes, new CardFieldKeystrokeArgs(card, rawData));
        }

        /// <summary>
        /// Text in SendKeys notation, one key per item: the characters SendKeys reads as commands
        /// (+ ^ % ~ ( ) { } [ ]) in braces, a line break as ENTER and a tab as TAB (a "\r\n" pair
        /// is one ENTER).
        /// </summary>
        internal static List<string> Tokenize(string text)
        {
            var tokens = new List<string>();
            if (string.IsNullOrEmpty(text))
            {
                return tokens;
            }

            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                switch (c)
                {
                    case '+':
                    case '^':
                    case '%':
                    case '~':
                    case '(':
                    case ')':
                    case '{':
                    case '}':
                    case '[':
                    case ']':
                        tokens.Add("{" + c + "}");
                        break;
                    case '\r':
                        tokens.Add("{ENTER}");
                        if (i + 1 < text.Length && text[i + 1] == '\n')
                        {
                            i++;
                        }
                        break;
                    case '\n':
                        tokens.Add("{ENTER}");
                        break;
                    case '\t':
                        tokens.Add("{TAB}");
                        break;
                    default:
                        tokens.Add(c.ToString());
                        break;
                }
            }
            return tokens;
        }

        /// <summary>
        /// Types the keystrokes in order. A modifier (SHIFT+, ALT+, CTRL+) applies to the first key
        /// of the next keystroke; delays and window activations happen in their place.
        /// </summary>
        private void Type(IEnumerable<Keystroke> keystrokes, KeystrokeArgs args)
        {
            string modifiers = string.Empty;
            foreach (Keystroke keystroke in keystrokes)
            {
                var special = keystroke as SpecialKeystroke;
                List<string> tokens;
                if (special != null)
                {
                    string keys = special.SendKeysText;
                    if (keys == null)
                    {
                        GlobalLogger.Instance.Warning("SendKeystrokeService: the key \"" + special.Code + "\" cannot be typed");
                        continue;
                    }
                    if (special.IsModifier)
                    {
                        modifiers += keys;
                        continue;
                    }
                    tokens = new List<string> { keys };
                }
                else
                {
                    tokens = Tokenize(keystroke.GetText(args));
                }

                if (tokens.Count == 0)
                {
                    continue;
                }
                tokens[0] = modifiers + tokens[0];
                modifiers = string.Empty;
                Type(tokens);
            }
        }

        private void Type(IEnumerable<string> tokens)
        {
            bool remote = ExternalConfig.CheckRemoteInput;
            foreach (string token in tokens)
            {
                System.Windows.Forms.SendKeys.SendWait(token);
                if (remote)
                {
                    Thread.Sleep(RemoteInputKeyDelay);
                }
            }
        }

        /// <summary>
        /// Brings the target to the front: the window recorded for this scan (the TWAIN scan keeps
        /// the window that was in front; it is used once), else the profile's window; with
        /// neither, the window in front is typed into.
        /// </summary>
        private static void ActivateTarget(string windowCaption)
        {
            IntPtr recorded = ExternalConfig.ActiveWindHWND;
            if (recorded != IntPtr.Zero)
            {
                ExternalConfig.ActiveWindHWND = IntPtr.Zero;
                if (WindowSearch.Activate(recorded))
                {
                    Thread.Sleep(FindWindowByCaptionExpression.SettleMilliseconds);
                    return;
                }
                GlobalLogger.Instance.Warning("SendKeystrokeService: the window of the scan is gone");
            }

            if (!string.IsNullOrEmpty(windowCaption))
            {
                new FindWindowByCaptionExpression { Caption = windowCaption }.Evaluate(null);
            }
        }
    }
}
