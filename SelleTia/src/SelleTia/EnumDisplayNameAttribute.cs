using System;
using System.Reflection;

namespace SelleTia
{
    /// <summary>
    /// The text shown to users for an enum member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumDisplayNameAttribute : Attribute
    {
        public string DisplayName { get; private set; }

        public EnumDisplayNameAttribute(string displayName)
        {
            DisplayName = displayName;
        }

        /// <summary>
        /// The member's display name, or its name when it has none.
        /// </summary>
        public static string GetDisplayName(Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            EnumDisplayNameAttribute attribute = field?.GetCustomAttribute<EnumDisplayNameAttribute>();
            return attribute?.DisplayName ?? value.ToString();
        }
    }
}
