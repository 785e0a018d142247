using torneTec.PlatformObjects.Common.Inheritance.Helpers;
using torneTec.PlatformObjects.Common.Inheritance.Settings;
using System;

namespace torneTec.PlatformObjects
{
    /// <summary>
    /// Identifies a running or recently used application on a parent platform; equality and hashing
    /// use only the process name, so the origin affects display text alone.
    /// </summary>
    public class ApplicationProcessName
    {
        private readonly string name;
        private readonly ApplicationOrigin origin;

        public ApplicationProcessName(string name, ApplicationOrigin origin = ApplicationOrigin.unknown) 
        {
            this.name = name;
            this.origin = origin;
        }

        public string Name => name;

        /// <summary>
        /// Formatted string with the application name an origin description
        /// </summary>
        /// <returns></returns>
        public override string ToString() 
        {
            string originDescription = string.Empty;

            // Each known origin sets its suffix and jumps to the unknown case, which adds it to
            // the name; unknown itself adds nothing, and any other value throws.
            switch (origin)
            {
                case ApplicationOrigin.found:
                    originDescription = " (running)";
                    goto case ApplicationOrigin.unknown; 
                case ApplicationOrigin.recent: 
                    originDescription = " (recently used)";
                    goto case ApplicationOrigin.unknown;
                case ApplicationOrigin.foundAndRecent: 
                    originDescription = " (running, recently used)";
                    goto case ApplicationOrigin.unknown;
                case ApplicationOrigin.unknown: 
                    return name + originDescription;
                default: 
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Applications are considered as equal if the names of application process are the same.
        /// So this method compares only the field <see cref="ApplicationProcessName.name"/>
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // A non-ApplicationProcessName argument falls back to reference equality. A null name
            // throws here, while GetHashCode maps it to 0.
            var other = obj as ApplicationProcessName;
            return other == null ? base.Equals(obj) : name.Equals(other.Name);
        }

        public override int GetHashCode()
        {
            return name != null ? name.GetHashCode() : 0;
        }
    }
}
