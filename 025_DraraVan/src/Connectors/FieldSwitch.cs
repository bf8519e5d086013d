namespace DraraVan.Connectors
{
    /// <summary>
    /// How one list column maps to a topic field: its server name (SPName), the name on the map
    /// side (TDName), whether values are read from the server and written to it, and whether it
    /// shows in the view.
    /// </summary>
    public class FieldSwitch
    {
        public string SPName { get; set; }
        public string TDName { get; set; }
        public string DisplayName { get; set; }
        public bool ToService { get; set; }
        public bool FromService { get; set; }
        public bool InView { get; set; }
        public bool IsDefaultValue { get; set; }
        public int LCID { get; set; }

        public FieldSwitch(string spName, string tdName, string displayName, bool toService, bool fromService)
        {
            SPName = spName;
            TDName = tdName;
            DisplayName = displayName;
            ToService = toService;
            FromService = fromService;
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
