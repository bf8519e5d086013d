/*
 * Holds a display name whose ToString returns it, so a combo box shows that text.
 */
namespace DatabaseLinker
{
    internal class DefaultComboBoxItem
    {
        private string _name;

        public DefaultComboBoxItem(string name)
        {
            _name = name;
        }

        public override string ToString()
        {
            return _name;
        }
    }
}
