namespace DraraVan.Columns
{
    public partial class PersonOrGroup
    {
        /// <summary>Whether groups may be chosen as well as people (schema UserSelectionMode PeopleAndGroups).</summary>
        public bool AllowGroupSelection
        {
            get { return attribute("UserSelectionMode") == "PeopleAndGroups"; }
        }
    }
}
