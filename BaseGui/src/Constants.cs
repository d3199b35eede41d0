namespace BaseGui
{
    /// <summary>
    /// Fixed names for the issue-report window (WrikeForm): where the issue-types file comes
    /// from, where it is cached (appended to the program's data path), the names it uses, and
    /// the messages shown when it cannot be had.
    /// The types file looks like
    /// &lt;wrike&gt;&lt;products&gt;&lt;prod alias="ProductEnumName" name="Key"/&gt;...&lt;/products&gt;
    /// &lt;urls&gt;&lt;Key URL="..." subjects="n"/&gt;...&lt;/urls&gt;&lt;/wrike&gt;
    /// </summary>
    public static class Constants
    {
        public const string wrikeTypesURL = "http://www.datahost.example/wrike/WrikeTypes.xml";
        public const string wrikeTypesFile = @"\WrikeTypes.xml";
        public const string NamespaceXML = "wrike";
        public const string alias = "alias";
        public const string name = "name";
        public const string cMsgUnableToCommunicate = "Unable to communicate with the issue tracker. Please check your network connection.";
        public const string cTitleError = "Error";
    }
}
