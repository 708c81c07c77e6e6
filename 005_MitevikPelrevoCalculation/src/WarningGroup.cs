
/*
 * Defines list types for warnings and warning groups, and a group that pairs an id and a name with
 * its own warning list.
 */
namespace Mitevik.Pelrevo.Calculation
{
    public class WarningGroupList : System.Collections.Generic.List<IWarningGroup>, IWarningGroupList
    { }
    public class WarningGroup : IWarningGroup
    {
        #region Fields
        private string id;
        private string name;
        private IWarningList warnings;
        #endregion

        #region Constructors
        public WarningGroup(string id)
        {
            this.id = id;

            // Starts empty; Warnings hands out this same list, so callers add warnings through it.
            this.warnings = new WarningList();
        }
        #endregion

        #region IParameter Members
        public string Id
        {
            get { return this.id; }
        }
        public string Name
        {
            get
            {
                // An unset or empty name falls back to the id, which is then stored as the name.
                if (string.IsNullOrEmpty(this.name))
                {
                    this.name = this.id;
                }
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }
        #endregion

        #region IWarningGroup Members
        public IWarningList Warnings
        {
            get
            {
                return this.warnings;
            }
        }
        #endregion
    }
    public class WarningList : System.Collections.Generic.List<IWarning>, IWarningList
    { }
}
