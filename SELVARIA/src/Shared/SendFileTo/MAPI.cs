using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SendFileTo
{
    /// <summary>
    /// Opens the user's mail program with a new message (Simple MAPI, mapi32.dll on Windows).
    /// </summary>
    public class MAPI
    {
        /// <summary>
        /// Simple MAPI flags: MAPI_LOGON_UI lets MAPISendMail show a logon prompt when there is no
        /// session, and MAPI_DIALOG opens the compose window instead of sending at once.
        /// </summary>
        private const int MAPI_LOGON_UI = 0x1;
        private const int MAPI_DIALOG = 0x8;
        /// <summary>
        /// Recipient class for the To line.
        /// </summary>
        private const int MAPI_TO = 1;

        private readonly List<string> _recipients = new List<string>();

        public void AddRecipientTo(string email)
        {
            _recipients.Add(email);
        }

        /// <summary>
        /// Shows the new message to the user; returns the MAPI result (0 for success).
        /// </summary>
        public int SendMailPopup(string subject, string body)
        {
            // The recipients are written as one native array, so entry i starts at recipients + i
            // * size.
            int size = Marshal.SizeOf(typeof(MapiRecipDesc));
            IntPtr recipients = Marshal.AllocHGlobal(size * _recipients.Count);
            try
            {
                for (int i = 0; i < _recipients.Count; i++)
                {
                    var recipient = new MapiRecipDesc { recipClass = MAPI_TO, name = _recipients[i] };
                    // False because the block is freshly allocated; destroying its "old" contents
                    // would free random pointers.
                    Marshal.StructureToPtr(recipient, recipients + i * size, false);
                }

                var message = new MapiMessage
                {
                    subject = subject,
                    noteText = body,
                    recipCount = _recipients.Count,
                    recips = recipients
                };
                return MAPISendMail(IntPtr.Zero, IntPtr.Zero, message, MAPI_LOGON_UI | MAPI_DIALOG, 0);
            }
            finally
            {
                for (int i = 0; i < _recipients.Count; i++)
                {
                    // Frees the ANSI strings that StructureToPtr allocated for each name, which
                    // FreeHGlobal alone would leak.
                    Marshal.DestroyStructure(recipients + i * size, typeof(MapiRecipDesc));
                }

                Marshal.FreeHGlobal(recipients);
            }
        }

        [DllImport("MAPI32.DLL")]
        private static extern int MAPISendMail(IntPtr session, IntPtr hwnd, MapiMessage message, int flags, int reserved);

        /// <summary>
        /// Field order and types must match the native MapiMessage, because reordering shifts every
        /// field the DLL reads.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiMessage
        {
            public int reserved;
            public string subject;
            public string noteText;
            public string messageType;
            public string dateReceived;
            public string conversationID;
            public int flags;
            public IntPtr originator;
            public int recipCount;
            public IntPtr recips;
            public int fileCount;
            public IntPtr files;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiRecipDesc
        {
            public int reserved;
            public int recipClass;
            public string name;
            public string address;
            public int eIDSize;
            public IntPtr entryID;
        }
    }
}
