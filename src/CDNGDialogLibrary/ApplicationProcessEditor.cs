using System.Collections.Generic;
using torneTec.PlatformObjects;

namespace torneTec.CDNGDialogLibrary
{
    /// <summary>
    /// Editor of the application process of an inheriting platform: a drop-down of the applications running
    /// on its parent and those used recently, as the inheritance settings list them.
    /// </summary>
    public class ApplicationProcessEditor : DropDownListEditor
    {
        protected override IEnumerable<KeyValuePair<string, string>> GetItems(object instance)
        {
            List<string> applications = (instance as InheritanceSettings)?.ApplicationProcessList ?? new List<string>();
            foreach (string application in applications)
            {
                yield return new KeyValuePair<string, string>(application, application);
            }
        }
    }
}
