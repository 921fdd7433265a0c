using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace SYSLocalLibrary
{
    /// <summary>
    /// Reads the localised strings of an assembly's resources by key and language, and the table
    /// of keyboard shortcuts kept among them.
    /// </summary>
    public class ClassResourceManager
    {
        /// <summary>
        /// Prefix of the resource names that hold a shortcut. The rest of the name is the key
        /// combination as System.Windows.Forms.Keys text (for example "SHORTCUT_Control, S"); the
        /// value is the action name (for example "Save").
        /// </summary>
        private const string SHORTCUT_PREFIX = "SHORTCUT_";

        /// <summary>
        /// Key combination (the int value of its Keys) mapped to the action name.
        /// </summary>
        public Dictionary<int, string> m_dictShortcutKeys;

        /// <summary>
        /// The resources read.
        /// </summary>
        private ResourceManager m_objResourceManager;

        /// <summary>
        /// Opens the resources and reads the shortcut table.
        /// </summary>
        /// <param name="p_strBaseName">Root name of the resources, e.g. "MyApp.MyForm"</param>
        /// <param name="p_objAssembly">Assembly that holds the resources</param>
        public ClassResourceManager(string p_strBaseName, Assembly p_objAssembly)
        {
            m_objResourceManager = new ResourceManager(p_strBaseName, p_objAssembly);
            m_dictShortcutKeys = new Dictionary<int, string>();

            ResourceSet l_objSet = m_objResourceManager.GetResourceSet(CultureInfo.InvariantCulture, true, true);
            foreach (DictionaryEntry l_objEntry in l_objSet)
            {
                string l_strName = l_objEntry.Key as string;
                string l_strAction = l_objEntry.Value as string;
                if (l_strName == null || l_strAction == null || !l_strName.StartsWith(SHORTCUT_PREFIX, StringComparison.Ordinal))
                {
                    continue;
                }
                Keys l_enKeys = (Keys)Enum.Parse(typeof(Keys), l_strName.Substring(SHORTCUT_PREFIX.Length), true);
                m_dictShortcutKeys[(int)l_enKeys] = l_strAction;
            }
        }

        /// <summary>
        /// The string of a key in a language, falling back to the parent cultures and the neutral
        /// resources as ResourceManager does.
        /// </summary>
        /// <param name="p_strKey">Resource name</param>
        /// <param name="p_strLanguage">Culture name such as "en" or "en-US"; empty or unknown means the neutral resources</param>
        /// <returns>The string, or null when no resource has that name</returns>
        public string GetString(string p_strKey, string p_strLanguage)
        {
            return m_objResourceManager.GetString(p_strKey, GetCulture(p_strLanguage));
        }

        /// <summary>
        /// The culture of a culture name; the invariant culture for an empty or unknown name.
        /// </summary>
        private static CultureInfo GetCulture(string p_strLanguage)
        {
            if (string.IsNullOrEmpty(p_strLanguage))
            {
                return CultureInfo.InvariantCulture;
            }
            try
            {
                return CultureInfo.GetCultureInfo(p_strLanguage);
            }
            catch (ArgumentException)
            {
                return CultureInfo.InvariantCulture;
            }
        }
    }
}
