// Stand-in for the maker's CommonLang.Property: a description tag on a member; the category "show"
// marks a display switch (see DisplayTerrain.GenShowItems).
using System;

namespace CommonLang.Property
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class DescAttribute : Attribute
    {
        public readonly string Desc;
        public readonly string Category;
        public DescAttribute(string desc, string category)
        {
            Desc = desc;
            Category = category;
        }
    }
}
