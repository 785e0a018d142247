using System.Collections.Generic;
using torneTec.PlatformObjects;

namespace torneTec.CDNGDialogLibrary
{
    /// <summary>
    /// Editor of the parent platform of an inheriting platform: a drop-down of the platforms that may be
    /// parents, by display name, and the entry for no parent. Its value is the parent's id.
    /// </summary>
    public class ParentTypeEditor : DropDownListEditor
    {
        /// <summary>
        /// The value and text of the entry for no parent.
        /// </summary>
        public static readonly string NoPlatformAssigned = InheritanceHelpers.NoPlatformAssigned;

        protected override IEnumerable<KeyValuePair<string, string>> GetItems(object instance)
        {
            Dictionary<string, string> parents = (instance as InheritanceSettings)?.InheritFromPlatformList;
            if (parents != null)
            {
                foreach (KeyValuePair<string, string> parent in parents)
                {
                    yield return parent;
                }
            }
            yield return new KeyValuePair<string, string>(NoPlatformAssigned, NoPlatformAssigned);
        }
    }
}
