// Stand-in for the host's COM object model (namespace ZWCAD): a button or separator of a toolbar.
namespace ZWCAD
{
    public class ZcadToolbarItem
    {
        internal ZcadToolbarItem(string name, string helpString, string macro, bool isSeparator)
        {
            Name = name;
            HelpString = helpString;
            Macro = macro ?? "";
            IsSeparator = isSeparator;
        }

        public string Name { get; set; }
        public string HelpString { get; set; }
        public string Macro { get; set; }
        internal bool IsSeparator { get; }
        public string SmallIconName { get; private set; } = "";
        public string LargeIconName { get; private set; } = "";

        /// <summary>The button's small and large bitmap files.</summary>
        public void SetBitmaps(string SmallIconName, string LargeIconName)
        {
            this.SmallIconName = SmallIconName;
            this.LargeIconName = LargeIconName;
        }
    }
}
