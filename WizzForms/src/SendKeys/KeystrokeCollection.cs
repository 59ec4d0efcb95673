/*
 * Builds read-only lists of keystrokes by reading the public static Keystroke fields of the
 * card-field, built-in-field and special keystroke classes through reflection, and resolves saved
 * KeystrokeInfo records back to keystrokes. The fixed lists are built on first access and cached
 * in static fields. The special and combined getters then add the custom hotkeys from
 * ApplicationSettings again on every access, so edits to those hotkeys show up without rebuilding
 * the caches. All fills its cache from the other three getters, while Find builds its own search
 * list on each call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Linq;
using CustomHotkey;

namespace WizzForms.SendKeys
{
    public sealed class KeystrokeCollection : ReadOnlyCollection<Keystroke>
    {
        #region Fields
        /// <summary>
        /// These caches are filled lazily by the property getters, and a null value means the list
        /// has not been built yet.
        /// </summary>
        private static KeystrokeCollection _builtInFieldKeystrokes;
        private static KeystrokeCollection _cardFieldsKeystrokes;
        /// <summary>
        /// These two are plain lists rather than collections because their getters copy them and
        /// add custom hotkeys to the copy on each call.
        /// </summary>
        private static List<Keystroke> _specialKeystrokes;
        private static List<Keystroke> _all;
        #endregion

        #region Properties
        public static KeystrokeCollection BuiltInFieldKeystrokes
        {
            get
            {
                if (_builtInFieldKeystrokes == null)
                {
                    _builtInFieldKeystrokes = CreateFromType(typeof(BuiltInFieldKeystroke));
                }
                return _builtInFieldKeystrokes;
            }
        }

        public static KeystrokeCollection CardFieldKeystrokes
        {
            get
            {
                if (_cardFieldsKeystrokes == null)
                {
                    var ks = GetFromType(typeof(CardFieldKeystroke));
                    // This entry is added after the reflected fields, so it is the last card-field
                    // entry in this list and in every list built from it.
                    ks.Add(new PassThroughRawScanKeystroke());
                    _cardFieldsKeystrokes = new KeystrokeCollection(ks);
                }
                return _cardFieldsKeystrokes;
            }
        }

        public static KeystrokeCollection SpecialKeystrokes
        {
            get
            {
                if (_specialKeystrokes == null)
                {
                    _specialKeystrokes = GetFromType(typeof(SpecialKeystroke));

                    // remove Shift+, Alt+ and Ctrl+ keystrokes
                    _specialKeystrokes.Remove(SpecialKeystroke.SHIFT);
                    _specialKeystrokes.Remove(SpecialKeystroke.ALT);
                    _specialKeystrokes.Remove(SpecialKeystroke.CTRL);
                }
                // The cached list is copied before custom hotkeys are added, so the cache never
                // builds up duplicates, and each call returns a new collection.
                var currentKeystrokes = new List<Keystroke>(_specialKeystrokes);
                currentKeystrokes.AddRange(GetCustomHotkeys());
                return new KeystrokeCollection(currentKeystrokes);
            }
        }

        private static List<Keystroke> GetCustomHotkeys()
        {
            var list = new List<Keystroke>();
            // Each configured hotkey becomes one SpecialKeystroke, built from its key code and
            // string; with no hotkeys configured the list is empty.
            foreach (Hotkey key in ApplicationSettings.Default.CustomHotkeys)
            {
                list.Add(new SpecialKeystroke(key.KeyCode, key.String));
            }
            return list;
        }

        public static KeystrokeCollection All
        {
            get
            {
                if (_all == null)
                {
                    _all = new List<Keystroke>();
                    // Callers enumerating All see this order: card fields, built-in fields,
                    // special keystrokes, and then the custom hotkeys added below.
                    _all.AddRange(CardFieldKeystrokes.ToList());
                    _all.AddRange(BuiltInFieldKeystrokes.ToList());
                    
                    // _specialKeystrokes is filled only by the SpecialKeystrokes getter, so that
                    // getter is run first while it is still null.
                    if (_specialKeystrokes == null)
                    {
                        var unused = SpecialKeystrokes;
                    }
                    _all.AddRange(_specialKeystrokes);
                }
                // This uses the same copy-then-add step as SpecialKeystrokes, so _all itself never
                // holds custom hotkeys.
                var currenKeystrokes = new List<Keystroke>(_all);
                currenKeystrokes.AddRange(GetCustomHotkeys());
                return new KeystrokeCollection(currenKeystrokes);
            }
        }

        #endregion

        /// <summary>
        /// Resolves one saved KeystrokeInfo: a null info gives null, and a FreeText info is built
        /// directly from the info. Other types are matched by Type and Code against a list rebuilt
        /// on each call. An info with no match gives null, and so does any exception thrown during
        /// the lookup.
        /// </summary>
        public static Keystroke Find(KeystrokeInfo info)
        {
            if (info == null)
            {
                return null;
            }
            if (info.Type == KeyStrokeType.FreeText)
            {
                return FreeTextKeystroke.FromInfo(info);
            }
            Keystroke ks = null;
            try
            {
                var allKS = new List<Keystroke>();
                allKS.AddRange(CardFieldKeystrokes.ToList());
                allKS.AddRange(BuiltInFieldKeystrokes.ToList());
               
                var spk = new SpecialKeystroke();
                allKS.AddRange(spk.ConsoleSpecialKeyLIST());
                allKS.AddRange(GetCustomHotkeys());
                
                var coll = new KeystrokeCollection(allKS);

                // for backward compatibility test if document type is mrzDocType
                if (info.Code == "mrzDocType")
                {
                    // This rewrites Code on the caller's own KeystrokeInfo object, so the caller
                    // sees DocType afterwards.
                    info.Code = "DocType";
                }

                // The first match wins, in the order card fields, built-in fields, console special
                // keys, custom hotkeys. For example, if a custom hotkey has the same Type and Code
                // as a special key, the special key is returned.
                ks = coll.FirstOrDefault(k => k.Type == info.Type && k.Code == info.Code);
            }
            catch (Exception)
            {
            }
            Keystroke clone = null;
            if (ks != null)
            {
                // ExpressionInfo is set on the object that Clone returns rather than on the
                // matched entry, which may belong to one of the cached static lists.
                clone = ks.Clone();
                clone.ExpressionInfo = info.Expression;
            }

            return clone;
        }

        /// <summary>
        /// Resolves each info lazily and in order through the single-item Find, skipping any that
        /// give null, so the result can be shorter than the input. A null sequence gives an empty
        /// result.
        /// </summary>
        public static IEnumerable<Keystroke> Find(IEnumerable<KeystrokeInfo> infos)
        {
            if (infos == null)
            {
                yield break;
            }
            foreach (var info in infos)
            {
                var ks = Find(info);
                if (ks != null)
                {
                    yield return ks;
                }
            }
        }

        #region Methods

        private static KeystrokeCollection CreateFromType(Type type)
        {
            return new KeystrokeCollection(GetFromType(type));
        }

        private static List<Keystroke> GetFromType(Type type)
        {
            // Reads every public static field of the given type and casts its value to Keystroke;
            // a field holding any other type would make the cast throw InvalidCastException.
            return type.GetFields(BindingFlags.Public | BindingFlags.Static)
                            .Select(f => (Keystroke)f.GetValue(null))
                            .ToList();
        }

        private KeystrokeCollection(IList<Keystroke> list) : base(list)
        {
            // Makes sure CustomHotkeys is non-null, so that later GetCustomHotkeys calls find an
            // empty list instead of null.
            if (ApplicationSettings.Default.CustomHotkeys == null)
            {
                ApplicationSettings.Default.CustomHotkeys = new HotkeyList();
            }
        }
        #endregion
    }
}
