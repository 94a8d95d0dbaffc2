using System;
using System.ComponentModel;
using System.Linq;


namespace TORRELIO.Common
{
    /// <summary>
    /// This class can be used when browsing a PropertyGrid control to sort the property by
    /// the 'Order' field of the PropertyOrderAttribute attribute. Example:
    /// <code>
	///		[TypeConverter(typeof(PropertySorter))]
    ///		public class TestClass
    ///     {
    ///			...SomeAttibutes...
    ///         public double Property3 { get; set; }
    /// 
    ///		    ...MoreAttributes...
    ///         public double Property1 { get; set; }
    /// 
    ///         ...EveryMoreAttributes...
    ///         public double Property2 { get; set; }
    ///     }
    /// </code>
    /// Properties without PropertyOrderAttribute attribute are sorted after any
    /// Properties with an attribute, and sorted by name among them.
    /// </summary>
    /// <seealso cref="PropertyOrderAttribute"/>
	public class PropertySorter : ExpandableObjectConverter
	{
		/// <summary>
		/// Returning true lets the grid show the object as expandable with child properties.
		/// </summary>
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override PropertyDescriptorCollection GetProperties(
			ITypeDescriptorContext context, Object value, Attribute[] attributes)
		{
			PropertyDescriptorCollection properties = base.GetProperties(context, value, attributes);
			// Properties without the attribute get int.MaxValue, so they sort after every
			// attributed one. Ties on Order, including among unattributed properties, are broken
			// by name.
			string[] order = (from descriptor in properties.Cast<PropertyDescriptor>()
							  select
								  new
									  {
										  Name = descriptor.Name,
										  Order =
									  (descriptor.Attributes[typeof (PropertyOrderAttribute)] as PropertyOrderAttribute) != null
										  ? (descriptor.Attributes[typeof (PropertyOrderAttribute)] as PropertyOrderAttribute).Order
										  : int.MaxValue
									  }
							  into item
							  orderby item.Order, item.Name
							  select item.Name).
				ToArray();
			// Sort rearranges the collection into the order of the names in this array.
			return properties.Sort(order);
		}
	}
}
