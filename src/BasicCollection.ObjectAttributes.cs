using System;
using System.Reflection;

namespace Quaretix.InShop.BusinessLayer
{
	public partial class BasicCollection
	{
		/// <summary>
		/// A collection of the objects whose attributes were already read; nothing is loaded.
		/// </summary>
		public BasicCollection(BusinessCore inpBusinessCore, MicroCore.ObjectAttributesList objAttrsList)
		{
			_BusinessCore = inpBusinessCore;
			ManuallyFilled = true;
			foreach (MicroCore.ObjectAttributes objAttrs in objAttrsList)
				AddEx(CreateItem(objAttrsList.ObjectType, objAttrs));
		}

		/// <summary>
		/// The object of the attributes: of the list's class, else of the class that declares the attributes class, or
		/// of the class named as the attributes class without "Attributes".
		/// </summary>
		private BaseBusinessObject CreateItem(Type itemType, MicroCore.ObjectAttributes objAttrs)
		{
			Type attrsType = objAttrs.Attributes.GetType();
			itemType = itemType ?? attrsType.DeclaringType
				?? attrsType.Assembly.GetType(attrsType.FullName.Substring(0, attrsType.FullName.Length - "Attributes".Length), true);
			try
			{
				return (BaseBusinessObject)Activator.CreateInstance(itemType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
					null, new object[] { _BusinessCore, objAttrs }, null);
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}
	}
}
