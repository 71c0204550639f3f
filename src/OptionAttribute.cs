using System;

namespace TorvaTra.DesignPrinter
{
    /// <summary>
    /// Attribute used to decorate a parameter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    internal class OptionAttribute : Attribute
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the short name.
        /// </summary>
        /// <value>
        /// The short name.
        /// </value>
        public string ShortName { get; set; }

        /// <summary>
        /// Gets or sets the default value.
        /// </summary>
        /// <value>
        /// The default value.
        /// </value>
        public object DefaultValue { get; set; }

        /// <summary>
        /// Gets a value indicating whether [required].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [required]; otherwise, <c>false</c>.
        /// </value>
        public bool Required { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [no value].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [no value]; otherwise, <c>false</c>.
        /// </value>
        public bool NoValue { get; set; }

        /// <summary>
        /// Resource key of description.
        /// </summary>
        /// <value>
        /// The description resource key.
        /// </value>
        public string DescriptionResourceKey { get; set; }

        /// <summary>
        /// Gets the name of the option.
        /// </summary>
        /// <returns>The name of the parameter.</returns>
        public string GetName()
        {
            // A missing name gives null rather than "--", so AllIndexOf skips it instead of
            // searching for a bare prefix.
            if (string.IsNullOrEmpty(Name))
            {
                return null;
            }

            return "--" + Name;
        }

        /// <summary>
        /// Gets the short name of the option.
        /// </summary>
        /// <returns>The short name of the parameter.</returns>
        public string GetShortName()
        {
            // A missing short name gives null rather than "-", because a bare "-" could match a
            // real argument.
            if (string.IsNullOrEmpty(ShortName))
            {
                return null;
            }

            // "-" plus the short name can equal another option's long form. For example, ShortName
            // "open" gives "-open", which differs from "--open" only by the dash count.
            return "-" + ShortName;
        }
    }
}
