using System;
using System.Collections.Generic;

namespace WizzForms.SendKeys
{
    /// <summary>
    /// The keystrokes of a profile as the file keeps them.
    /// </summary>
    [Serializable]
    public class KeystrokeInfoList : List<KeystrokeInfo>
    {
        /// <summary>
        /// The stored form of the keystrokes, in order; the expressions are copied, so later edits
        /// of the keystrokes do not reach it. A null list gives an empty one.
        /// </summary>
        public static KeystrokeInfoList FromKeystrokes(KeystrokeList keystrokes)
        {
            var infos = new KeystrokeInfoList();
            if (keystrokes == null)
            {
                return infos;
            }

            foreach (Keystroke keystroke in keystrokes)
            {
                infos.Add(new KeystrokeInfo
                {
                    Type = keystroke.Type,
                    Code = keystroke.Code,
                    Expression = keystroke.ExpressionInfo.IsNotNullOrEmpty() ? keystroke.ExpressionInfo.Clone() : null
                });
            }
            return infos;
        }
    }
}
