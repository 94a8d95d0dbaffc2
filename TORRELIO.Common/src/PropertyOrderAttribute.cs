using System;

namespace TORRELIO.Common
{
	/// <summary>
    /// This attribute can be added to properties to sort them when browsing using the
    /// PropertyGrid control.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyOrderAttribute : Attribute
    {
        /// <summary>
        /// Gets the order.
        /// </summary>
        public int Order { get; private set; }

        /// <summary>
        /// Initializes a new instance of the PropertyOrderAttribute class.
        /// </summary>
        /// <param name="order">The order.</param>
        public PropertyOrderAttribute(int order)
        {
            // PropertySorter lists lower values first and orders equal values by property name.
            this.Order = order;
        }
    }
}
