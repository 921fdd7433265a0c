using System.Collections;

namespace SysFramework.Tools
{
    /// <summary>
    /// One named value for a property grid: its value, whether it can be edited and shown, its
    /// category and description.
    /// </summary>
    public class CustomProperty
    {
        private string m_strName;
        private object m_objValue;
        private bool m_blReadOnly;
        private bool m_blVisible;
        private string m_strCategory;
        private string m_strDescription;

        /// <summary>
        /// Creates the property.
        /// </summary>
        public CustomProperty(string p_strName, object p_objValue, bool p_blReadOnly, bool p_blVisible, string p_strCategory, string p_strDescription)
        {
            m_strName = p_strName;
            m_objValue = p_objValue;
            m_blReadOnly = p_blReadOnly;
            m_blVisible = p_blVisible;
            m_strCategory = p_strCategory;
            m_strDescription = p_strDescription;
        }
    }

    /// <summary>
    /// The list of properties a property grid shows for one item.
    /// </summary>
    public class CustomPropertyGridClass : CollectionBase
    {
        /// <summary>
        /// Adds a property at the end of the list.
        /// </summary>
        public void Add(CustomProperty p_objProperty)
        {
            List.Add(p_objProperty);
        }
    }
}
